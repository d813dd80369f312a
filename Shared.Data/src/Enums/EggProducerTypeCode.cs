/*
 * Its only member, Null, is the default for every TradeLot.
 */
namespace Shared.Data.Enums;

public enum EggProducerTypeCode
{
    Null
}
