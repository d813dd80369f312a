/*
 * One replenishment source: a single stock level row holding the product.
 */
using Shared.Data.Entities;

namespace Shared.Common.Models;

public record ProductionReplenishmentLineModel(StockLevel StockLevel);
