/*
 * Links a run product to a production batch, with that link's own Quantity and ReportedQuantity.
 */
namespace Shared.Data.Entities;

public class ProductionRunProductBatch : BaseEntity
{
    public Guid? ProductionRunProductId { get; set; }
    public ProductionRunProduct? ProductionRunProduct { get; set; }
    public Guid? ProductionBatchId { get; set; }
    public ProductionBatch? ProductionBatch { get; set; }
    public decimal Quantity { get; set; }
    public decimal ReportedQuantity { get; set; }
}
