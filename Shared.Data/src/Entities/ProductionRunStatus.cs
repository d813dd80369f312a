/*
 * Run status identified by a Code string.
 */
namespace Shared.Data.Entities;

public class ProductionRunStatus : BaseEntity
{
    public string? Code { get; set; }
}
