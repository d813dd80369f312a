/*
 * Repository contract for ProductionRun, adding a single-run lookup per egg grader and a listing,
 * both limited to unfinished runs.
 */
using Shared.Data.Entities;

namespace Shared.DB.Interfaces;

public interface IProductionRunRepository : IBaseEntityRepository<ProductionRun>
{
    Task<ProductionRun?> FindUnfinishedByEggGraderIdAsync(Guid eggGraderId, string[]? includes = null);

    Task<List<ProductionRun>> GetUnfinishedAsync(string[]? includes = null);
}
