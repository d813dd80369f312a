/*
 * Referenced by allocations and stock levels; it has only inherited fields.
 */
namespace Shared.Data.Entities;

public class HandlingUnit : BaseEntity
{
}
