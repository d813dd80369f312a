/*
 * Wraps a ProductionRunProduct. Product, BOM, packaging and lanes are read-through, while both
 * quantities write straight into the entity that GetEntity returns.
 */
using Shared.Data.Entities;

namespace Shared.Data.Models;

public class ProductionRunProductModel(ProductionRunProduct entity)
{
    public Guid? Id => entity.Id;

    public Product? Product => entity.Product;

    public BOM? BOM => entity.BOM;

    public ProductPackaging? ProductPackaging => entity.ProductPackaging;

    public List<int> Lanes => entity.Lanes;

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

    public ProductionRunProduct GetEntity() => entity;
}
