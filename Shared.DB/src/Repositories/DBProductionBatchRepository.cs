/*
 * Reads production batches either for one production run or as a list filtered by production day.
 * GetAllAsync builds a single untracked query from eager loads, the optional date filter from
 * ApplyFilters and optional removal of global query filters, then applies the base class's default
 * ordering before running it.
 */
using Microsoft.EntityFrameworkCore;
using Shared.Data.DbContexts;
using Shared.Data.Entities;
using Shared.Data.Filters;
using Shared.DB.Interfaces;

namespace Shared.DB.Repositories;

public class DBProductionBatchRepository
    : DBBaseEntityRepository<ProductionBatch>,
        IProductionBatchRepository
{
    public DBProductionBatchRepository(AppDbContext dbContext) : base(dbContext)
    {
        SearchFields = [];
    }

    private IQueryable<ProductionBatch> ApplyFilters(IQueryable<ProductionBatch> query, ProductionBatchFilter? filter)
    {
        // A null filter is replaced by an empty one, so no Where is added and the query passes
        // through unchanged.
        filter ??= new();

        if (filter.ProductionDate.HasValue)
            query = query.Where(p => p.ProductionDate.Date == filter.ProductionDate.Value.Date);

        return query;
    }

    public async Task<List<ProductionBatch>> GetAllAsync(
        ProductionBatchFilter? filter = null,
        string[]? includes = null,
        bool includeDeleted = false)
    {
        var query = _dbSet.AsQueryable().AsNoTracking();
        if (includes is not null)
        {
            foreach (var include in includes)
            {
                query = query.Include(include);
            }
        }
        if (filter is not null)
        {
            query = ApplyFilters(query, filter);
        }
        if (includeDeleted)
            query = query.IgnoreQueryFilters();

        query = ApplyOrderCriteria(query, DefaultOrder);

        return await query.ToListAsync();
    }

    public async Task<List<ProductionBatch>> GetByProductionRunIdAsync(Guid productionRunId, string[]? includes = null)
    {
        var query = _dbSet.AsQueryable().AsNoTracking();
        if (includes is not null)
        {
            foreach (var include in includes)
            {
                query = query.Include(include);
            }
        }

        return await query.Where(d => d.ProductionRunId == productionRunId).ToListAsync();
    }
}
