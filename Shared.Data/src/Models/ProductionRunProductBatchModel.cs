/*
 * Wraps a ProductionRunProductBatch and passes both quantities through for reading and writing, so
 * setting them changes the entity GetEntity returns.
 */
using Shared.Data.Entities;

namespace Shared.Data.Models;

public class ProductionRunProductBatchModel(ProductionRunProductBatch entity)
{
    public Guid? ProductionRunProductId => entity.ProductionRunProductId;

    public decimal Quantity
    {
        get => entity.Quantity;
        set => entity.Quantity = value;
    }

    public decimal ReportedQuantity
    {
        get => entity.ReportedQuantity;
        set => entity.ReportedQuantity = value;
    }

    public ProductionRunProductBatch GetEntity() => entity;
}
