/*
 * Repository contract for ProductionRunProductBatch, adding lookup of all rows belonging to one
 * ProductionRunProduct.
 */
using Shared.Data.Entities;

namespace Shared.DB.Interfaces;

public interface IProductionRunProductBatchRepository : IBaseEntityRepository<ProductionRunProductBatch>
{
    Task<List<ProductionRunProductBatch>> GetByProductionRunProductIdAsync(Guid productionRunProductId, string[]? includes = null);
}
