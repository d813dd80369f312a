/*
 * Repository contract for TradeLot, adding lookup of a single trade lot by code.
 */
using Shared.Data.Entities;

namespace Shared.DB.Interfaces;

public interface ITradeLotRepository : IBaseEntityRepository<TradeLot>
{
    Task<TradeLot?> FindByCodeAsync(string code, string[]? includes = null);
}
