using Shared.Data.Entities;

namespace Shared.Util;

public static class LotUtil
{
    /// <summary>
    /// Cria (sem gravar) o lote de ovo cru posto no dia indicado pelo produtor indicado.
    /// </summary>
    public static Lot CreateHatcheryLot(
        LotType lotType,
        Series series,
        Product product,
        DateTime dateTime,
        EggProductionSystem eggProductionSystem,
        string? eggProducerCode)
        => new()
        {
            LotType = lotType,
            Series = series,
            Product = product,
            Code = $"{eggProducerCode}{dateTime:yyMMdd}",
            ProductionDate = dateTime.Date,
            LayDate = dateTime.Date,
            EggProductionSystem = eggProductionSystem,
            EggProducerCode = eggProducerCode
        };
}
