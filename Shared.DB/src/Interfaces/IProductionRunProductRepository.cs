/*
 * Repository contract for ProductionRunProduct, adding lookup of all rows belonging to one
 * production run.
 */
using Shared.Data.Entities;

namespace Shared.DB.Interfaces;

public interface IProductionRunProductRepository : IBaseEntityRepository<ProductionRunProduct>
{
    Task<List<ProductionRunProduct>> GetByProductionRunIdAsync(Guid productionRunId, string[]? includes = null);
}
