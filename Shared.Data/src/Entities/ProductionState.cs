/*
 * Referenced by ProductionRunProduct; it holds only the inherited id and flag.
 */
namespace Shared.Data.Entities;

public class ProductionState : BaseEntity
{
}
