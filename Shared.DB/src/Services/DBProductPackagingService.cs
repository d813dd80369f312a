/*
 * Serves ProductPackaging entities through IProductPackagingService by passing its context,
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
    public class DBProductPackagingService(
        AppDbContext dbContext,
        IProductPackagingRepository productPackagingRepository,
        IEntityEventStore entityEventStore) : DBBaseEntityService<ProductPackaging>(dbContext, productPackagingRepository, entityEventStore), IProductPackagingService
    {
    }
}
