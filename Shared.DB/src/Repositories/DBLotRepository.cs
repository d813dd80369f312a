/*
 * Lot repository adding a filtered, untracked listing on top of the generic find and write
 * methods.
 */
using Microsoft.EntityFrameworkCore;
using Shared.Data.DbContexts;
using Shared.Data.Entities;
using Shared.Data.Filters;
using Shared.DB.Interfaces;

namespace Shared.DB.Repositories;

public class DBLotRepository(AppDbContext dbContext)
    : DBBaseEntityRepository<Lot>(dbContext),
        ILotRepository
{
    /// <summary>
    /// Each filter field that is set adds one more Where, so set fields combine with AND and unset
    /// ones are ignored. ProductionDate compares only the date part, so a filter at midnight
    /// matches lots produced at any time that day.
    /// </summary>
    private IQueryable<Lot> ApplyFilters(IQueryable<Lot> query, LotFilter filter)
    {
        if (filter.LotTypeId.HasValue)
            query = query.Where(l => l.LotTypeId == filter.LotTypeId);

        if (filter.ProductId.HasValue)
            query = query.Where(l => l.ProductId == filter.ProductId);

        if (filter.PackingCenterLocationId.HasValue)
            query = query.Where(l => l.PackingCenterLocationId == filter.PackingCenterLocationId);

        if (filter.ProductionDate.HasValue)
            query = query.Where(l => l.ProductionDate.Date == filter.ProductionDate.Value.Date);

        if (filter.SequenceNumber.HasValue)
            query = query.Where(l => l.SequenceNumber == filter.SequenceNumber);

        return query;
    }

    /// <summary>
    /// A null filter returns every lot; includes are added after filtering and only load
    /// navigations, they do not narrow the rows.
    /// </summary>
    public async Task<List<Lot>> GetAllAsync(LotFilter? filter = null, string[]? includes = null)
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
