/*
 * Generic EF Core repository that the entity repositories here derive from. Reads run untracked
 * and take navigation paths as strings for Include. Writes go through WriteAsync, and DeleteAsync
 * is a soft delete that sets IsDeleted and takes the update path.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Shared.Data;
using Shared.Data.Common;
using Shared.Data.DbContexts;
using Shared.DB.Interfaces;

namespace Shared.DB.Repositories;

public abstract class DBBaseEntityRepository<T>(AppDbContext dbContext) : IBaseEntityRepository<T>
    where T : BaseEntity
{
    protected readonly AppDbContext _dbContext = dbContext;
    protected readonly DbSet<T> _dbSet = dbContext.Set<T>();

    protected virtual Expression<Func<T, object>>[] SearchFields { get; init; } = [];

    protected List<OrderCriteria<T>> DefaultOrder { get; init; } = [];

    /// <summary>
    /// Chains criteria in list order: the first becomes OrderBy or OrderByDescending, each later
    /// one ThenBy or ThenByDescending, so [Name ascending, Code descending] gives
    /// OrderBy(Name).ThenByDescending(Code). An empty list returns the query unchanged.
    /// </summary>
    protected static IQueryable<T> ApplyOrderCriteria(IQueryable<T> query, List<OrderCriteria<T>> orderCriteria)
    {
        IOrderedQueryable<T>? ordered = null;
        foreach (var criteria in orderCriteria)
        {
            var descending = criteria.Direction == ListSortDirection.Descending;
            ordered = ordered == null
                ? descending ? query.OrderByDescending(criteria.Field) : query.OrderBy(criteria.Field)
                : descending ? ordered.ThenByDescending(criteria.Field) : ordered.ThenBy(criteria.Field);
        }

        return ordered ?? query;
    }

    /// <summary>
    /// Returns null when no row has this id; the result is not tracked, so changes to it need
    /// UpdateAsync.
    /// </summary>
    public async Task<T?> FindByIdAsync(Guid id, string[]? includes = null)
    {
        var query = _dbSet.AsQueryable().AsNoTracking();
        if (includes is not null)
        {
            foreach (var include in includes)
            {
                query = query.Include(include);
            }
        }

        return await query.FirstOrDefaultAsync(entity => entity.Id == id);
    }

    public Task<T> AddAsync(T entity) => WriteAsync(entity, EntityState.Added);

    public Task<T> UpdateAsync(T entity) => WriteAsync(entity, EntityState.Modified);

    public async Task DeleteAsync(T entity)
    {
        // The row is kept; the update writes every scalar column from this entity, not only
        // IsDeleted.
        entity.IsDeleted = true;
        await UpdateAsync(entity);
    }

    /// <summary>
    /// Grava só a linha da entidade (as navegações não são seguidas) e não deixa nada em tracking.
    /// </summary>
    private async Task<T> WriteAsync(T entity, EntityState state)
    {
        // A fresh instance keeps the caller's object and its navigations out of the context's
        // tracking.
        var row = Activator.CreateInstance<T>();
        var entry = _dbContext.Entry(row);
        entry.CurrentValues.SetValues(entity);
        entry.State = state;
        try
        {
            await _dbContext.SaveChangesAsync();
        }
        finally
        {
            // Detaching in finally means a failed save also leaves nothing pending for the next
            // SaveChanges on the same context.
            entry.State = EntityState.Detached;
        }

        // Copies back the key held by the saved row, which on an add may have been generated by
        // EF.
        entity.Id = row.Id;
        return entity;
    }
}
