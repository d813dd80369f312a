/*
 * Queries the mapping rows between products and egg sizes, either for one product or as a filtered
 * list. GetAllAsync passes the optional filter through ApplyFilters, which narrows by product
 * and/or egg size, then adds eager loads and can switch off global query filters; results are
 * untracked and unordered.
 */
using Microsoft.EntityFrameworkCore;
using Shared.Data.DbContexts;
using Shared.Data.Entities;
using Shared.Data.Filters;
using Shared.DB.Interfaces;

namespace Shared.DB.Repositories;

public class DBProductEggSizeMappingRepository(AppDbContext dbContext)
    : DBBaseEntityRepository<ProductEggSizeMapping>(dbContext),
        IProductEggSizeMappingRepository
{
    /// <summary>
    /// Overrides the base class's search-field list with an empty one; sealed so derived classes
    /// cannot replace it again.
    /// </summary>
    protected sealed override System.Linq.Expressions.Expression<Func<ProductEggSizeMapping, object>>[] SearchFields { get; init; } = [];

    public async Task<List<ProductEggSizeMapping>> GetByProductIdAsync(Guid productId, string[]? includes = null)
    {
        var query = _dbSet.AsQueryable().AsNoTracking();
        if (includes is not null)
        {
            foreach (var include in includes)
            {
                query = query.Include(include);
            }
        }

        return await query.Where(d => d.ProductId == productId).ToListAsync();
    }

    private IQueryable<ProductEggSizeMapping> ApplyFilters(IQueryable<ProductEggSizeMapping> query, ProductEggSizeMappingFilter? filter)
    {
        if (filter is null) return query;

        // Set fields combine with AND: a filter with both ProductId and EggSizeId returns only
        // rows matching both, while a filter with neither set returns every row.
        if (filter.ProductId.HasValue)
            query = query.Where(p => p.ProductId == filter.ProductId);

        if (filter.EggSizeId.HasValue)
            query = query.Where(p => p.EggSizeId == filter.EggSizeId);

        return query;
    }

    public async Task<List<ProductEggSizeMapping>> GetAllAsync(
        ProductEggSizeMappingFilter? filter = null,
        string[]? includes = null,
        bool includeDeleted = false)
    {
        var query = _dbSet.AsQueryable().AsNoTracking();
        if (filter is not null)
        {
            query = ApplyFilters(query, filter);
        }
        if (includes is not null)
        {
            foreach (var include in includes)
            {
                query = query.Include(include);
            }
        }
        if (includeDeleted)
            query = query.IgnoreQueryFilters();

        return await query.ToListAsync();
    }
}
