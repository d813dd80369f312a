/*
 * How a ProductionRunSupply is fed; Accumulator is the zero default.
 */
namespace Shared.Data.Enums;

public enum InfeedTypeCode
{
    Accumulator,
    Stock
}
