/*
 * Entity service for locations, adding nothing to the base operations.
 */
using Shared.Data.Entities;

namespace Shared.Interfaces;

public interface ILocationService : IBaseEntityService<Location>
{
}
