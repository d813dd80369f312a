/*
 * Entity service for lots, plus listing by an optional filter with includes.
 */
using Shared.Data.Entities;
using Shared.Data.Filters;

namespace Shared.Interfaces;

public interface ILotService : IBaseEntityService<Lot>
{
    Task<List<Lot>> GetAllAsync(LotFilter? filter = null, string[]? includes = null);
}
