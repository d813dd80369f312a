using Shared.Data.Entities;

namespace Shared.Interfaces;

/// <summary>
/// Entity service for supply statuses, adding nothing to the base operations.
/// </summary>
public interface IProductionRunSupplyStatusService : IBaseEntityService<ProductionRunSupplyStatus>
{
}
