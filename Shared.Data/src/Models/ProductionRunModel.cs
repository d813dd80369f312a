/*
 * Read-only view over a ProductionRun that passes its fields through and works out which of its
 * batches is current. GetEntity returns the wrapped entity.
 */
using Shared.Data.Entities;

namespace Shared.Data.Models;

public class ProductionRunModel(ProductionRun entity)
{
    public Guid? Id => entity.Id;

    public Guid? OriginLocationId => entity.OriginLocationId;

    public EggGrader? EggGrader => entity.EggGrader;

    /// <summary>
    /// Unlike the supplies, a null product list reads as empty, so callers can index or enumerate
    /// it without a null check.
    /// </summary>
    public List<ProductionRunProduct> ProductionRunProducts => entity.ProductionRunProducts ?? [];

    public List<ProductionRunSupply>? ProductionRunSupplies => entity.ProductionRunSupplies;

    public ProductionBatchModel? CurrentProductionBatch
    {
        get
        {
            // The latest ProductionDate wins and the higher LotSequenceNumber breaks ties. Of
            // yesterday-9, today-2 and today-1, today-2 is picked. With no batches the result is
            // null.
            var batch = (entity.ProductionBatches ?? [])
                .OrderByDescending(pb => pb.ProductionDate)
                .ThenByDescending(pb => pb.LotSequenceNumber)
                .FirstOrDefault();

            return batch == null ? null : new ProductionBatchModel(batch);
        }
    }

    public ProductionRun GetEntity() => entity;
}
