/*
 * UOM service with an empty body; all of its behaviour is inherited from DBBaseEntityService,
 * bound to the UOM repository.
 */
using Shared.Data.DbContexts;
using Shared.Data.Entities;
using Shared.DB.Interfaces;
using Shared.Events.Interfaces;
using Shared.Interfaces;

namespace Shared.DB.Services
{
    public class DBUOMService(
        AppDbContext dbContext,
        IUOMRepository uomRepository,
        IEntityEventStore entityEventStore) : DBBaseEntityService<UOM>(dbContext, uomRepository, entityEventStore), IUOMService
    {
    }
}
