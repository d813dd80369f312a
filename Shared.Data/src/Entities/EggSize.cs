/*
 * Referenced by allocations and product mappings; it has only inherited fields.
 */
namespace Shared.Data.Entities;

public class EggSize : BaseEntity
{
}
