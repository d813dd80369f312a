/*
 * Contract for find-by-id, add, update and delete on one entity type derived from BaseEntity.
 */
using Shared.Data;

namespace Shared.DB.Interfaces;

public interface IBaseEntityRepository<T> where T : BaseEntity
{
    Task<T?> FindByIdAsync(Guid id, string[]? includes = null);

    Task<T> AddAsync(T entity);

    Task<T> UpdateAsync(T entity);

    Task DeleteAsync(T entity);
}
