/*
 * Batch within a production run. It carries the series, packing centre, production system,
 * document, codes, dates and sequence number for its lot, plus confirmation flags and links to the
 * run's product and supply rows.
 */
namespace Shared.Data.Entities;

public class ProductionBatch : BaseEntity
{
    public Guid? ProductionRunId { get; set; }
    public ProductionRun? ProductionRun { get; set; }
    public Guid? SeriesId { get; set; }
    public Series? Series { get; set; }
    public Guid? PackingCenterLocationId { get; set; }
    public Location? PackingCenterLocation { get; set; }
    public Guid? EggProductionSystemId { get; set; }
    public EggProductionSystem? EggProductionSystem { get; set; }
    /// <summary>
    /// ProductionBatchExtensions.IsComplete requires this id, PackingCenterLocationId and
    /// EggProductionSystemId, plus a non-empty BatchCode and TradeLotCode; SeriesId and the dates
    /// are not checked.
    /// </summary>
    public Guid? ProductionBatchDocumentId { get; set; }
    public Document? ProductionBatchDocument { get; set; }
    public DateTime ProductionDate { get; set; }
    public int LotSequenceNumber { get; set; }
    public string? BatchCode { get; set; }
    public string? TradeLotCode { get; set; }
    public string? EggProducerCode { get; set; }
    public DateTime? LayDate { get; set; }
    public DateTime? BestBeforeDate { get; set; }
    public bool IsAwaitingConfirmation { get; set; }
    public bool FinishedGoodsConfirmed { get; set; }
    public bool ByproductsConfirmed { get; set; }
    public List<ProductionRunProductBatch>? ProductionRunProductBatches { get; set; }
    public List<ProductionRunSupplyBatch>? ProductionRunSupplyBatches { get; set; }
}
