/*
 * Fetches the batches recorded against one product of a production run, untracked and with
 * optional eager loads; all other persistence comes from the base repository.
 */
using Microsoft.EntityFrameworkCore;
using Shared.Data.DbContexts;
using Shared.Data.Entities;
using Shared.DB.Interfaces;

namespace Shared.DB.Repositories;

public class DBProductionRunProductBatchRepository
    : DBBaseEntityRepository<ProductionRunProductBatch>,
        IProductionRunProductBatchRepository
{
    public DBProductionRunProductBatchRepository(AppDbContext dbContext) : base(dbContext)
    {
        SearchFields = [];
    }

    public async Task<List<ProductionRunProductBatch>> GetByProductionRunProductIdAsync(Guid productionRunProductId, string[]? includes = null)
    {
        var query = _dbSet.AsQueryable().AsNoTracking();
        if (includes is not null)
        {
            foreach (var include in includes)
            {
                query = query.Include(include);
            }
        }

        // Callers get an empty list when the run product has no batches; results carry no defined
        // order.
        return await query.Where(d => d.ProductionRunProductId == productionRunProductId).ToListAsync();
    }
}
