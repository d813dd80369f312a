/*
 * Lot with a code, type, series, product, trade lot, packing centre, production system, producer
 * code, dates and sequence number.
 */
namespace Shared.Data.Entities;

public class Lot : BaseEntity
{
    public string? Code { get; set; }
    public Guid? LotTypeId { get; set; }
    public LotType? LotType { get; set; }
    public Guid? SeriesId { get; set; }
    public Series? Series { get; set; }
    public Guid? ProductId { get; set; }
    public Product? Product { get; set; }
    public Guid? TradeLotId { get; set; }
    public TradeLot? TradeLot { get; set; }
    public Guid? PackingCenterLocationId { get; set; }
    public Location? PackingCenterLocation { get; set; }
    public Guid? EggProductionSystemId { get; set; }
    public EggProductionSystem? EggProductionSystem { get; set; }
    public string? EggProducerCode { get; set; }
    public DateTime ProductionDate { get; set; }
    /// <summary>
    /// LotFilter can match on SequenceNumber and ProductionDate, as well as type, product and
    /// packing centre ids.
    /// </summary>
    public int SequenceNumber { get; set; }
    public DateTime? LayDate { get; set; }
    public DateTime? BestBeforeDate { get; set; }
}
