using Shared.Data.Entities;

namespace Shared.Interfaces;

/// <summary>
/// Entity service for units of measure, adding nothing to the base operations.
/// </summary>
public interface IUOMService : IBaseEntityService<UOM>
{
}
