/*
 * Links a run supply to a production batch, with a confirmation flag and cracked and dirty
 * quantities.
 */
namespace Shared.Data.Entities;

public class ProductionRunSupplyBatch : BaseEntity
{
    public Guid? ProductionRunSupplyId { get; set; }
    public ProductionRunSupply? ProductionRunSupply { get; set; }
    public Guid? ProductionBatchId { get; set; }
    public ProductionBatch? ProductionBatch { get; set; }
    public bool IsConfirmed { get; set; }
    public decimal CrackedQuantity { get; set; }
    public decimal DirtyQuantity { get; set; }
}
