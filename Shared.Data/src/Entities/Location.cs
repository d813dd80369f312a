/*
 * Location with a producer code; ProductionId names the row that AppDbContext seeds.
 */
namespace Shared.Data.Entities;

public class Location : BaseEntity
{
    public static readonly Guid ProductionId = new("7c1d5c1e-0b1f-4c55-9a52-3f0e6b2d0003");

    public string? EggProducerCode { get; set; }
}
