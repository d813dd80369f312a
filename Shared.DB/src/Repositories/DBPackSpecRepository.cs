/*
 * Finds a pack spec by its exact code and hands the base class two searchable columns, code and
 * name, plus a default ordering by code.
 */
using Microsoft.EntityFrameworkCore;
using Shared.Data.Common;
using Shared.Data.DbContexts;
using Shared.Data.Entities;
using Shared.DB.Interfaces;

namespace Shared.DB.Repositories;

public class DBPackSpecRepository
    : DBBaseEntityRepository<PackSpec>,
        IPackSpecRepository
{
    public DBPackSpecRepository(AppDbContext dbContext) : base(dbContext)
    {
        // These selectors are passed to the base class as the columns its search works on.
        SearchFields = [ps => ps.Code, ps => ps.Name];
        DefaultOrder = [new(c => c.Code)];
    }

    public async Task<PackSpec?> FindByCodeAsync(string code, string[]? includes = null)
    {
        var query = _dbSet.AsQueryable().AsNoTracking();
        query = query.Where(packSpec => packSpec.Code == code);
        if (includes is not null)
        {
            foreach (var include in includes)
            {
                query = query.Include(include);
            }
        }

        // If several rows share a code, the unordered FirstOrDefaultAsync returns whichever the
        // database yields first; it returns null when none match.
        return await query.FirstOrDefaultAsync();
    }
}
