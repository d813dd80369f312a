/*
 * Repository contract for ProductionBatch, adding a listing with filter, includes and an
 * includeDeleted flag, plus lookup of the batches of one production run.
 */
using Shared.Data.Entities;
using Shared.Data.Filters;

namespace Shared.DB.Interfaces;

public interface IProductionBatchRepository : IBaseEntityRepository<ProductionBatch>
{
    Task<List<ProductionBatch>> GetAllAsync(ProductionBatchFilter? filter = null, string[]? includes = null, bool includeDeleted = false);

    Task<List<ProductionBatch>> GetByProductionRunIdAsync(Guid productionRunId, string[]? includes = null);
}
