/*
 * Repository contract for Lot, adding a filtered listing with optional navigation includes.
 */
using Shared.Data.Entities;
using Shared.Data.Filters;

namespace Shared.DB.Interfaces;

public interface ILotRepository : IBaseEntityRepository<Lot>
{
    Task<List<Lot>> GetAllAsync(LotFilter? filter = null, string[]? includes = null);
}
