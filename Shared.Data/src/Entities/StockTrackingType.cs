/*
 * Referenced by Product; it holds only the inherited id and soft-delete flag.
 */
namespace Shared.Data.Entities;

public class StockTrackingType : BaseEntity
{
}
