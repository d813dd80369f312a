/*
 * A level of a PackSpec, linked only through PackSpecId.
 */
namespace Shared.Data.Entities;

public class PackSpecLevel : BaseEntity
{
    public Guid? PackSpecId { get; set; }
}
