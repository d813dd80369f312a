/*
 * Referenced by products, lots, batches and supplies; it has only inherited fields.
 */
namespace Shared.Data.Entities;

public class EggProductionSystem : BaseEntity
{
}
