/*
 * Product repository adding an untracked listing narrowed by an optional ProductFilter.
 */
using Microsoft.EntityFrameworkCore;
using Shared.Data.DbContexts;
using Shared.Data.Entities;
using Shared.Data.Filters;
using Shared.DB.Interfaces;

namespace Shared.DB.Repositories;

public class DBProductRepository(AppDbContext dbContext)
    : DBBaseEntityRepository<Product>(dbContext),
        IProductRepository
{
    /// <summary>
    /// Filter fields that are set combine with AND. A non-null ProductTypeIds keeps only products
    /// whose type is set and in the list: with ids A and B, products of type C or with no type drop
    /// out, and an empty list returns nothing.
    /// </summary>
    private IQueryable<Product> ApplyFilters(IQueryable<Product> query, ProductFilter filter)
    {
        if (filter.ActivityStatusId.HasValue)
            query = query.Where(p => p.ActivityStatusId == filter.ActivityStatusId);

        if (filter.ProductTypeIds is not null)
            query = query.Where(p => p.ProductTypeId.HasValue && filter.ProductTypeIds.Contains(p.ProductTypeId.Value));

        if (filter.EggProductionSystemId.HasValue)
            query = query.Where(p => p.EggProductionSystemId == filter.EggProductionSystemId);

        if (filter.EggGradeId.HasValue)
            query = query.Where(p => p.EggGradeId == filter.EggGradeId);

        return query;
    }

    /// <summary>
    /// A null filter lists every product; each include string names a navigation path loaded with
    /// the results.
    /// </summary>
    public async Task<List<Product>> GetAllAsync(ProductFilter? filter = null, string[]? includes = null)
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

        return await query.ToListAsync();
    }
}
