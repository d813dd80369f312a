/*
 * Repository contract for ProductionRunStatus with only the base find, add, update and delete.
 */
using Shared.Data.Entities;

namespace Shared.DB.Interfaces;

public interface IProductionRunStatusRepository : IBaseEntityRepository<ProductionRunStatus>
{
}
