/*
 * Collects stock level rows for a production run into one entry per product.
 * CalculateReplenishmentsAsync decides which products and row filters apply, and
 * AddStockLevelsAsync runs each filter as a query and merges the rows into the shared result list,
 * matching entries by product id. The lines of each entry are then ordered by lot production date,
 * and on request entries left with no rows are dropped.
 */
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Shared.Common.Models;
using Shared.Data.DbContexts;
using Shared.Data.Entities;
using Shared.Data.Enums;
using Shared.Data.Models;

namespace Shared.Common.Services;

/// <summary>
/// Calcula, sem mexer no stock, de onde o ciclo de produção se abastece: o lote de cada abastecimento ativo
/// que não vem do acumulador e os componentes (BOM e embalagem) do produto, na localização de origem.
/// </summary>
public class ProductionReplenishmentService(AppDbContext dbContext)
{
    public async Task<List<ProductionReplenishmentModel>> CalculateReplenishmentsAsync(
        ProductionRunModel productionRun,
        Guid? productionRunProductId,
        bool onlyAvailable)
    {
        var replenishments = new List<ProductionReplenishmentModel>();

        // A supply counts only when its loaded status has the code "active". A supply whose status
        // was not loaded has a null code and is left out.
        var stockSupplies = (productionRun.ProductionRunSupplies ?? [])
            .Where(s => s.ProductionRunSupplyStatus?.Code == "active" && s.InfeedTypeCode != InfeedTypeCode.Accumulator);

        foreach (var supply in stockSupplies)
        {
            // Supplies without a loaded lot or lot product are skipped, because the entry is keyed
            // by that product.
            if (supply.Lot?.Product == null) continue;

            var lotId = supply.LotId;
            // The lot filter has no location condition, so stock of that lot counts wherever it is
            // held.
            await AddStockLevelsAsync(replenishments, supply.Lot.Product, s => s.LotId == lotId);
        }

        // A null or unknown id finds no run product, which leaves no components, so only the
        // supply lots are gathered.
        var productionRunProduct = productionRun.ProductionRunProducts.FirstOrDefault(p => p.Id == productionRunProductId);
        // BOM lines come first, then packaging lines. Lines whose product was not loaded are
        // dropped by OfType.
        var components = (productionRunProduct?.BOM?.Lines ?? []).Select(l => l.Product)
            .Concat((productionRunProduct?.ProductPackaging?.ProductPackagingLines ?? []).Select(l => l.Product))
            .OfType<Product>();

        foreach (var component in components)
        {
            var productId = component.Id;
            // Components, unlike supply lots, are limited to the run's origin location.
            var locationId = productionRun.OriginLocationId;
            await AddStockLevelsAsync(replenishments, component, s => s.ProductId == productId && s.LocationId == locationId);
        }

        foreach (var replenishment in replenishments)
        {
            // Oldest lot first. Nullable.Compare ranks a missing lot or date below any date, so
            // rows with no lot come before dated ones.
            replenishment.Lines.Sort((a, b) => Nullable.Compare(a.StockLevel.Lot?.ProductionDate, b.StockLevel.Lot?.ProductionDate));
        }

        // When onlyAvailable is false, products with no rows stay in the result as empty entries.
        return onlyAvailable ? replenishments.Where(r => r.Lines.Count > 0).ToList() : replenishments;
    }

    private async Task AddStockLevelsAsync(
        List<ProductionReplenishmentModel> replenishments,
        Product product,
        Expression<Func<StockLevel, bool>> predicate)
    {
        // AsNoTracking returns rows the context does not track, so changes made to them are not
        // saved through this context.
        var stockLevels = await dbContext.StockLevels.AsNoTracking()
            .Include(s => s.Product)
            .Include(s => s.Lot)
            .Include(s => s.HandlingUnit)
            .Include(s => s.Location)
            .Where(predicate)
            .ToListAsync();

        // A product reached twice, for example through a supply lot and again as a component,
        // shares one entry.
        var replenishment = replenishments.FirstOrDefault(r => r.Product.Id == product.Id);
        if (replenishment == null)
        {
            replenishment = new ProductionReplenishmentModel(product, []);
            replenishments.Add(replenishment);
        }

        // Rows with a quantity of zero or less are dropped, and a row already added by an earlier
        // filter is not added again.
        replenishment.Lines.AddRange(stockLevels
            .Where(s => s.Quantity > 0 && replenishment.Lines.All(l => l.StockLevel.Id != s.Id))
            .Select(s => new ProductionReplenishmentLineModel(s)));
    }
}
