/*
 * Production run on an egg grader, with origin, destination and packing-centre locations, a
 * status, and lists of batches, products and supplies.
 */
namespace Shared.Data.Entities;

public class ProductionRun : BaseEntity
{
    public Guid? OriginLocationId { get; set; }
    public Location? OriginLocation { get; set; }
    public Guid? DestinationLocationId { get; set; }
    public Location? DestinationLocation { get; set; }
    public Guid? PackingCenterLocationId { get; set; }
    public Location? PackingCenterLocation { get; set; }
    public Guid? EggGraderId { get; set; }
    public EggGrader? EggGrader { get; set; }
    public Guid? ProductionRunStatusId { get; set; }
    public ProductionRunStatus? ProductionRunStatus { get; set; }
    /// <summary>
    /// The three child lists are nullable and stay null unless they are loaded or assigned.
    /// </summary>
    public List<ProductionBatch>? ProductionBatches { get; set; }
    public List<ProductionRunProduct>? ProductionRunProducts { get; set; }
    public List<ProductionRunSupply>? ProductionRunSupplies { get; set; }
}
