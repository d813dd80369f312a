/*
 * An operation type linked to a PackSpec only by its id.
 */
namespace Shared.Data.Entities;

public class PackSpecOperationType : BaseEntity
{
    public Guid? PackSpecId { get; set; }
}
