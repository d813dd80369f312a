/*
 * AId names the egg grade row that AppDbContext seeds.
 */
namespace Shared.Data.Entities;

public class EggGrade : BaseEntity
{
    public static readonly Guid AId = new("7c1d5c1e-0b1f-4c55-9a52-3f0e6b2d0007");
}
