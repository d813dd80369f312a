/*
 * Kind of DocumentLine; FinishedProduct, with value zero, is the default.
 */
namespace Shared.Data.Enums;

public enum DocumentLineType
{
    FinishedProduct,
    EggInput,
    ComponentSupply
}
