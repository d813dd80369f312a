/*
 * Trade lot, found by its Code through DBTradeLotService.FindByCodeAsync.
 */
using Shared.Data.Enums;

namespace Shared.Data.Entities;

public class TradeLot : BaseEntity
{
    public string? Code { get; set; }
    public DateTime ProductionDate { get; set; }
    public EggProducerTypeCode EggProducerTypeCode { get; set; }
}
