/*
 * TradeLot repository adding a lookup by code.
 */
using Microsoft.EntityFrameworkCore;
using Shared.Data.DbContexts;
using Shared.Data.Entities;
using Shared.DB.Interfaces;

namespace Shared.DB.Repositories;

public class DBTradeLotRepository(AppDbContext dbContext)
    : DBBaseEntityRepository<TradeLot>(dbContext),
        ITradeLotRepository
{
    /// <summary>
    /// Matches the code exactly, loads any includes, and returns the first row found or null; no
    /// ordering is applied, so if codes repeat, which match comes back is not fixed.
    /// </summary>
    public async Task<TradeLot?> FindByCodeAsync(string code, string[]? includes = null)
    {
        var query = _dbSet.AsQueryable().AsNoTracking();
        query = query.Where(tradeLot => tradeLot.Code == code);
        if (includes is not null)
        {
            foreach (var include in includes)
            {
                query = query.Include(include);
            }
        }

        return await query.FirstOrDefaultAsync();
    }
}
