/*
 * Repository contract for ProductionRunSupply, adding lookup of all supplies belonging to one
 * production run.
 */
using Shared.Data.Entities;

namespace Shared.DB.Interfaces;

public interface IProductionRunSupplyRepository : IBaseEntityRepository<ProductionRunSupply>
{
    Task<List<ProductionRunSupply>> GetByProductionRunIdAsync(Guid productionRunId, string[]? includes = null);
}
