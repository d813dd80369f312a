/*
 * Trade lot service that adds a lookup by code, answered by the trade lot repository; its result
 * is nullable, for when no code matches.
 */
using Shared.Data.DbContexts;
using Shared.Data.Entities;
using Shared.DB.Interfaces;
using Shared.Events.Interfaces;
using Shared.Interfaces;

namespace Shared.DB.Services
{
    public class DBTradeLotService(
        AppDbContext dbContext,
        ITradeLotRepository tradeLotRepository,
        IEntityEventStore entityEventStore) : DBBaseEntityService<TradeLot>(dbContext, tradeLotRepository, entityEventStore), ITradeLotService
    {
        public async Task<TradeLot?> FindByCodeAsync(string code)
            => await tradeLotRepository.FindByCodeAsync(code);
    }
}
