/*
 * Product made in a run, with its order document, BOM, packaging, state, lanes, Quantity and
 * ReportedQuantity, and per-batch rows.
 */
namespace Shared.Data.Entities;

public class ProductionRunProduct : BaseEntity
{
    public Guid? ProductionRunId { get; set; }
    public Guid? ProductionOrderDocumentId { get; set; }
    public Document? ProductionOrderDocument { get; set; }
    public Guid? ProductId { get; set; }
    public Product? Product { get; set; }
    public Guid? BOMId { get; set; }
    public BOM? BOM { get; set; }
    public Guid? ProductPackagingId { get; set; }
    public ProductPackaging? ProductPackaging { get; set; }
    public Guid? ProductionStateId { get; set; }
    public ProductionState? ProductionState { get; set; }
    /// <summary>
    /// Lanes starts as an empty list, so a new instance never has it null.
    /// </summary>
    public List<int> Lanes { get; set; } = [];
    public decimal Quantity { get; set; }
    public decimal ReportedQuantity { get; set; }
    public List<ProductionRunProductBatch>? ProductionRunProductBatches { get; set; }
}
