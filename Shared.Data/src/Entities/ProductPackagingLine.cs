/*
 * One product and its quantity within a ProductPackaging.
 */
namespace Shared.Data.Entities;

public class ProductPackagingLine : BaseEntity
{
    public Guid? ProductId { get; set; }
    public Product? Product { get; set; }
    public decimal Quantity { get; set; }
}
