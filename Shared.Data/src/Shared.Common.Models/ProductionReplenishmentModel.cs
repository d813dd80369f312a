/*
 * A product together with the stock level rows it can draw from.
 */
using Shared.Data.Entities;

namespace Shared.Common.Models;

public record ProductionReplenishmentModel(Product Product, List<ProductionReplenishmentLineModel> Lines);
