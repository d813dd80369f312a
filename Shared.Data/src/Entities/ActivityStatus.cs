/*
 * ActiveId names the activity status row that AppDbContext seeds.
 */
namespace Shared.Data.Entities;

public class ActivityStatus : BaseEntity
{
    public static readonly Guid ActiveId = new("7c1d5c1e-0b1f-4c55-9a52-3f0e6b2d0006");
}
