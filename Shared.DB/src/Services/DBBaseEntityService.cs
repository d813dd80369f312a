/*
 * Base for entity services: lookups pass straight to the repository, and SaveAsync adds or
 * updates, then raises a created or updated event through the entity event store. The event is
 * raised only after the write returns, so a failed save raises nothing.
 */
using Shared.Data;
using Shared.Data.DbContexts;
using Shared.DB.Interfaces;
using Shared.Events;
using Shared.Events.Interfaces;
using Shared.Interfaces;

namespace Shared.DB.Services
{
    public abstract class DBBaseEntityService<T>(
        AppDbContext dbContext,
        IBaseEntityRepository<T> repository,
        IEntityEventStore entityEventStore) : IBaseEntityService<T> where T : BaseEntity
    {
        protected readonly AppDbContext _dbContext = dbContext;
        protected readonly IEntityEventStore _entityEventStore = entityEventStore;

        public async Task<T?> FindByIdAsync(Guid id, string[]? includes = null)
            => await repository.FindByIdAsync(id, includes);

        public virtual async Task<T> SaveAsync(T entity)
        {
            // Decided before the write, because AddAsync puts the new Id on the entity and a later
            // check would always see a value.
            var isNew = !entity.Id.HasValue;
            var result = isNew ? await repository.AddAsync(entity) : await repository.UpdateAsync(entity);

            if (isNew)
            {
                await _entityEventStore.Raise(new EntityCreatedEvent<T>(result));
            }
            else
            {
                await _entityEventStore.Raise(new EntityUpdatedEvent<T>(result));
            }

            return result;
        }
    }
}
