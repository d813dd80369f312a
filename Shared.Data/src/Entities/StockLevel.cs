/*
 * Quantity of a product at a location, with lot and handling unit each optional.
 */
namespace Shared.Data.Entities;

public class StockLevel : BaseEntity
{
    public Guid? ProductId { get; set; }
    public Product? Product { get; set; }
    public Guid? LotId { get; set; }
    public Lot? Lot { get; set; }
    public Guid? HandlingUnitId { get; set; }
    public HandlingUnit? HandlingUnit { get; set; }
    public Guid? LocationId { get; set; }
    public Location? Location { get; set; }
    public decimal Quantity { get; set; }
}
