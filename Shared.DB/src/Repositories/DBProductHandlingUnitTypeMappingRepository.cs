/*
 * Lists the mapping rows between products and handling unit types, optionally narrowed by a filter
 * and with eager-loaded navigations. ApplyFilters adds one Where per filled filter field, and
 * GetAllAsync chains that with includes and optional removal of global query filters before
 * returning untracked rows.
 */
using Microsoft.EntityFrameworkCore;
using Shared.Data.DbContexts;
using Shared.Data.Entities;
using Shared.Data.Filters;
using Shared.DB.Interfaces;

namespace Shared.DB.Repositories;

public class DBProductHandlingUnitTypeMappingRepository(AppDbContext dbContext)
    : DBBaseEntityRepository<ProductHandlingUnitTypeMapping>(dbContext),
        IProductHandlingUnitTypeMappingRepository
{
    protected sealed override System.Linq.Expressions.Expression<Func<ProductHandlingUnitTypeMapping, object>>[] SearchFields { get; init; } = [];

    private IQueryable<ProductHandlingUnitTypeMapping> ApplyFilters(IQueryable<ProductHandlingUnitTypeMapping> query, ProductHandlingUnitTypeMappingFilter? filter)
    {
        if (filter is null) return query;

        if (filter.ProductId.HasValue)
            query = query.Where(p => p.ProductId == filter.ProductId);

        // A filter with only HandlingUnitTypeId set returns that type's mappings across all
        // products.
        if (filter.HandlingUnitTypeId.HasValue)
            query = query.Where(p => p.HandlingUnitTypeId == filter.HandlingUnitTypeId);

        return query;
    }

    public async Task<List<ProductHandlingUnitTypeMapping>> GetAllAsync(
        ProductHandlingUnitTypeMappingFilter? filter = null,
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
        // IgnoreQueryFilters disables every global query filter on this query, so includeDeleted
        // true returns whatever such filters would otherwise hide.
        if (includeDeleted)
            query = query.IgnoreQueryFilters();

        return await query.ToListAsync();
    }
}
