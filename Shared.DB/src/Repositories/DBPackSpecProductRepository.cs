/*
 * Looks up the link rows between pack specs and products from either side: by product to find its
 * pack specs, or by pack spec to find its products. Both queries are untracked, take the same
 * optional include paths and return rows in no defined order; everything else is inherited from
 * the base repository.
 */
using Microsoft.EntityFrameworkCore;
using Shared.Data.DbContexts;
using Shared.Data.Entities;
using Shared.DB.Interfaces;

namespace Shared.DB.Repositories;

public class DBPackSpecProductRepository
    : DBBaseEntityRepository<PackSpecProduct>,
        IPackSpecProductRepository
{
    public DBPackSpecProductRepository(AppDbContext dbContext) : base(dbContext)
    {
        SearchFields = [];
    }

    /// <summary>
    /// Returns an empty list when the product has no pack spec links.
    /// </summary>
    public async Task<List<PackSpecProduct>> GetByProductIdAsync(Guid productId, string[]? includes = null)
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

    public async Task<List<PackSpecProduct>> GetByPackSpecIdAsync(Guid packSpecId, string[]? includes = null)
    {
        var query = _dbSet.AsQueryable().AsNoTracking();
        if (includes is not null)
        {
            foreach (var include in includes)
            {
                query = query.Include(include);
            }
        }

        return await query.Where(d => d.PackSpecId == packSpecId).ToListAsync();
    }
}
