/*
 * Find-by-id with optional include paths, plus save, for any BaseEntity.
 */
using Shared.Data;

namespace Shared.Interfaces;

public interface IBaseEntityService<T> where T : BaseEntity
{
    Task<T?> FindByIdAsync(Guid id, string[]? includes = null);

    Task<T> SaveAsync(T entity);
}
