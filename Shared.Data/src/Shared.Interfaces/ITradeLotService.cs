using Shared.Data.Entities;

namespace Shared.Interfaces;

/// <summary>
/// Entity service for trade lots, plus lookup by code, which may return null.
/// </summary>
public interface ITradeLotService : IBaseEntityService<TradeLot>
{
    Task<TradeLot?> FindByCodeAsync(string code);
}
