/*
 * PackSpec with Code and Name; levels, operation types and products point here by id.
 */
namespace Shared.Data.Entities;

public class PackSpec : BaseEntity
{
    public string? Code { get; set; }
    public string? Name { get; set; }
}
