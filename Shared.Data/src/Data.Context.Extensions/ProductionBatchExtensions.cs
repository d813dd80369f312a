using Shared.Data.Entities;

namespace Data.Context.Extensions;

/// <summary>
/// Empty codes count as missing, as null does. Codes made only of whitespace still pass IsComplete.
/// </summary>
public static class ProductionBatchExtensions
{
    /// <summary>
    /// Indica se o lote-produção tem tudo aquilo de que o lote de produto acabado é feito.
    /// </summary>
    public static bool IsComplete(this ProductionBatch productionBatch)
        => productionBatch.PackingCenterLocationId.HasValue
            && productionBatch.EggProductionSystemId.HasValue
            && productionBatch.ProductionBatchDocumentId.HasValue
            && !string.IsNullOrEmpty(productionBatch.BatchCode)
            && !string.IsNullOrEmpty(productionBatch.TradeLotCode);
}
