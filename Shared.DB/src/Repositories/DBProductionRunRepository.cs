/*
 * Finds production runs that are not finished, either all of them or the one for a given egg
 * grader. A run counts as unfinished when it has a status whose code is anything other than
 * finished, so runs with no status are left out of both queries. Results are untracked.
 */
using Microsoft.EntityFrameworkCore;
using Shared.Data.DbContexts;
using Shared.Data.Entities;
using Shared.DB.Interfaces;

namespace Shared.DB.Repositories;

public class DBProductionRunRepository(AppDbContext dbContext)
    : DBBaseEntityRepository<ProductionRun>(dbContext),
        IProductionRunRepository
{
    private string[] _unfinishedStatuses = new[]{ "draft", "open", "in_progress", "ready", "stopped" };

    public async Task<ProductionRun?> FindUnfinishedByEggGraderIdAsync(Guid eggGraderId, string[]? includes = null)
    {
        var query = _dbSet.AsQueryable().AsNoTracking();
        // The two Where calls combine with AND; if a grader has several unfinished runs, the
        // unordered FirstOrDefaultAsync returns one of them, and null when it has none.
        query = query.Where(entity => entity.EggGraderId == eggGraderId).Where(entity => entity.ProductionRunStatus != null && entity.ProductionRunStatus.Code != "finished");
        if (includes is not null)
        {
            foreach (var include in includes)
            {
                query = query.Include(include);
            }
        }
        return await query.FirstOrDefaultAsync();
    }

    public async Task<List<ProductionRun>> GetUnfinishedAsync(string[]? includes = null)
    {
        var query = _dbSet.AsQueryable().AsNoTracking();
        query = query.Where(entity => entity.ProductionRunStatus != null && entity.ProductionRunStatus.Code != "finished");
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
