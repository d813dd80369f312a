/*
 * Referenced by ProductionRunSupply; it holds only the inherited id and flag.
 */
namespace Shared.Data.Entities;

public class Supplier : BaseEntity
{
}
