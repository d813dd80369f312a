using Shared.Data.Entities;

namespace Shared.Interfaces;

/// <summary>
/// Entity service for production states, adding nothing to the base operations.
/// </summary>
public interface IProductionStateService : IBaseEntityService<ProductionState>
{
}
