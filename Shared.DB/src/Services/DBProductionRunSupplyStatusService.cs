/*
 * Serves ProductionRunSupplyStatus entities through IProductionRunSupplyStatusService by passing
 * its context, repository and event store to the generic base service.
 */
using Shared.Data.DbContexts;
using Shared.Data.Entities;
using Shared.DB.Interfaces;
using Shared.Events.Interfaces;
using Shared.Interfaces;

namespace Shared.DB.Services
{
    /// <summary>
    /// The body is empty, so every member comes from
    /// DBBaseEntityService&lt;ProductionRunSupplyStatus&gt;.
    /// </summary>
    public class DBProductionRunSupplyStatusService(
        AppDbContext dbContext,
        IProductionRunSupplyStatusRepository productionRunSupplyStatusRepository,
        IEntityEventStore entityEventStore) : DBBaseEntityService<ProductionRunSupplyStatus>(dbContext, productionRunSupplyStatusRepository, entityEventStore), IProductionRunSupplyStatusService
    {
    }
}
