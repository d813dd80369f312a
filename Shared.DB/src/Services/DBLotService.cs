/*
 * Lot service that adds filtered listing, passed straight to the lot repository, and a save that
 * swaps each of six related objects for its key before handing the lot to the base save. The
 * document service reaches this save through ILotService for allocation lots that have no id yet.
 */
using Shared.Data.DbContexts;
using Shared.Data.Entities;
using Shared.Data.Filters;
using Shared.DB.Interfaces;
using Shared.Events.Interfaces;
using Shared.Interfaces;

namespace Shared.DB.Services
{
    public class DBLotService(
        AppDbContext dbContext,
        ILotRepository lotRepository,
        IEntityEventStore entityEventStore) : DBBaseEntityService<Lot>(dbContext, lotRepository, entityEventStore), ILotService
    {
        /// <summary>
        /// The filter and include names are passed on unchanged, so a null filter reaches the
        /// repository as null.
        /// </summary>
        public async Task<List<Lot>> GetAllAsync(LotFilter? filter = null, string[]? includes = null)
            => await lotRepository.GetAllAsync(filter, includes);

        /// <summary>
        /// Each navigation that is set is replaced by its Id and then cleared, so base.SaveAsync
        /// gets key values only. A null navigation keeps whatever id field the caller set, and the
        /// lot comes back without these navigations.
        /// </summary>
        public override async Task<Lot> SaveAsync(Lot lot)
        {
            if (lot.LotType != null)
            {
                lot.LotTypeId = lot.LotType.Id;
                lot.LotType = null;
            }

            if (lot.Series != null)
            {
                lot.SeriesId = lot.Series.Id;
                lot.Series = null;
            }

            if (lot.Product != null)
            {
                lot.ProductId = lot.Product.Id;
                lot.Product = null;
            }

            if (lot.TradeLot != null)
            {
                lot.TradeLotId = lot.TradeLot.Id;
                lot.TradeLot = null;
            }

            if (lot.PackingCenterLocation != null)
            {
                lot.PackingCenterLocationId = lot.PackingCenterLocation.Id;
                lot.PackingCenterLocation = null;
            }

            if (lot.EggProductionSystem != null)
            {
                lot.EggProductionSystemId = lot.EggProductionSystem.Id;
                lot.EggProductionSystem = null;
            }

            return await base.SaveAsync(lot);
        }
    }
}
