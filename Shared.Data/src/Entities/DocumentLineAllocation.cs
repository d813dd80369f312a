/*
 * A quantity of a document line, recorded against a lot, handling unit, origin and destination
 * locations, production batch and egg size.
 */
namespace Shared.Data.Entities;

public class DocumentLineAllocation : BaseEntity
{
    /// <summary>
    /// On save, both parent keys are copied from the owning line, replacing whatever values the
    /// object held.
    /// </summary>
    public Guid? DocumentId { get; set; }
    public Guid? DocumentLineId { get; set; }
    public Guid? ProductId { get; set; }
    public Product? Product { get; set; }
    public Guid? UOMId { get; set; }
    public UOM? UOM { get; set; }
    public Guid? LotId { get; set; }
    /// <summary>
    /// A Lot with no Id here is created through the lot service before the allocation is saved.
    /// </summary>
    public Lot? Lot { get; set; }
    public Guid? OriginHandlingUnitId { get; set; }
    public HandlingUnit? OriginHandlingUnit { get; set; }
    public Guid? OriginLocationId { get; set; }
    public Location? OriginLocation { get; set; }
    public Guid? DestinationLocationId { get; set; }
    public Location? DestinationLocation { get; set; }
    public Guid? ProductionBatchId { get; set; }
    public ProductionBatch? ProductionBatch { get; set; }
    public Guid? EggSizeId { get; set; }
    public EggSize? EggSize { get; set; }
    public decimal Quantity { get; set; }
}
