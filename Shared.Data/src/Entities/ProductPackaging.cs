/*
 * Packaging with a GTIN, a quantity, and lines giving product quantities.
 */
namespace Shared.Data.Entities;

public class ProductPackaging : BaseEntity
{
    public string? GTIN { get; set; }
    public decimal Quantity { get; set; }
    public List<ProductPackagingLine>? ProductPackagingLines { get; set; }
}
