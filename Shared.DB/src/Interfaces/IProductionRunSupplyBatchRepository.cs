/*
 * Repository contract for ProductionRunSupplyBatch, adding lookup of all rows belonging to one
 * ProductionRunSupply.
 */
using Shared.Data.Entities;

namespace Shared.DB.Interfaces;

public interface IProductionRunSupplyBatchRepository : IBaseEntityRepository<ProductionRunSupplyBatch>
{
    Task<List<ProductionRunSupplyBatch>> GetByProductionRunSupplyIdAsync(Guid productionRunSupplyId, string[]? includes = null);
}
