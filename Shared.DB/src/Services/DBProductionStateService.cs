/*
 * Serves ProductionState entities through IProductionStateService by passing its context,
 * repository and event store to the generic base service.
 */
using Shared.Data.DbContexts;
using Shared.Data.Entities;
using Shared.DB.Interfaces;
using Shared.Events.Interfaces;
using Shared.Interfaces;

namespace Shared.DB.Services
{
    /// <summary>
    /// The body is empty, so every member comes from the base.
    /// </summary>
    public class DBProductionStateService(
        AppDbContext dbContext,
        IProductionStateRepository productionStateRepository,
        IEntityEventStore entityEventStore) : DBBaseEntityService<ProductionState>(dbContext, productionStateRepository, entityEventStore), IProductionStateService
    {
    }
}
