/*
 * Pairs a product id with a handling unit type id.
 */
namespace Shared.Data.Entities;

public class ProductHandlingUnitTypeMapping : BaseEntity
{
    public Guid? ProductId { get; set; }
    public Guid? HandlingUnitTypeId { get; set; }
}
