using Shared.Data.Entities;

namespace Shared.Interfaces;

/// <summary>
/// Entity service for production run statuses, adding nothing to the base operations.
/// </summary>
public interface IProductionRunStatusService : IBaseEntityService<ProductionRunStatus>
{
}
