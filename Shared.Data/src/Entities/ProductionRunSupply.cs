/*
 * Supply for a run, with a production system, Pavillion location, supplier, lot, status, zones,
 * infeed type and per-batch rows.
 */
using Shared.Data.Enums;

namespace Shared.Data.Entities;

public class ProductionRunSupply : BaseEntity
{
    public Guid? ProductionRunId { get; set; }
    public Guid? EggProductionSystemId { get; set; }
    public EggProductionSystem? EggProductionSystem { get; set; }
    public Guid? PavillionId { get; set; }
    public Location? Pavillion { get; set; }
    public Guid? SupplierId { get; set; }
    public Supplier? Supplier { get; set; }
    public Guid? LotId { get; set; }
    public Lot? Lot { get; set; }
    public Guid? ProductionRunSupplyStatusId { get; set; }
    public ProductionRunSupplyStatus? ProductionRunSupplyStatus { get; set; }
    /// <summary>
    /// Zones starts empty rather than null; InfeedTypeCode defaults to Accumulator, its zero
    /// member.
    /// </summary>
    public List<string> Zones { get; set; } = [];
    public InfeedTypeCode InfeedTypeCode { get; set; }
    public List<ProductionRunSupplyBatch>? ProductionRunSupplyBatches { get; set; }
}
