/*
 * One product and its quantity within a BOM's Lines list.
 */
namespace Shared.Data.Entities;

public class BOMLine : BaseEntity
{
    public Guid? ProductId { get; set; }
    public Product? Product { get; set; }
    public decimal ProductQuantity { get; set; }
}
