/*
 * Wraps a ProductionBatch in read-only properties that pass its fields straight through, and turns
 * its run-product batch rows into ProductionRunProductBatchModel wrappers. GetEntity returns the
 * wrapped entity itself.
 */
using Shared.Data.Entities;

namespace Shared.Data.Models;

public class ProductionBatchModel(ProductionBatch entity)
{
    public Guid? Id => entity.Id;

    public Guid? ProductionBatchDocumentId => entity.ProductionBatchDocumentId;

    public Location? PackingCenterLocation => entity.PackingCenterLocation;

    public EggProductionSystem? EggProductionSystem => entity.EggProductionSystem;

    public int LotSequenceNumber => entity.LotSequenceNumber;

    public string? BatchCode => entity.BatchCode;

    public string? TradeLotCode => entity.TradeLotCode;

    public string? EggProducerCode => entity.EggProducerCode;

    public DateTime? LayDate => entity.LayDate;

    public DateTime? BestBeforeDate => entity.BestBeforeDate;

    /// <summary>
    /// Every read builds a new list of new wrappers. A null collection on the entity gives null
    /// here, not an empty list.
    /// </summary>
    public List<ProductionRunProductBatchModel>? ProductionRunProductBatches =>
        entity.ProductionRunProductBatches?.Select(prpb => new ProductionRunProductBatchModel(prpb)).ToList();

    public ProductionBatch GetEntity() => entity;
}
