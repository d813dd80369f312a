/*
 * Repository contract for ProductionRunSupplyStatus with only the base find, add, update and
 * delete.
 */
using Shared.Data.Entities;

namespace Shared.DB.Interfaces;

public interface IProductionRunSupplyStatusRepository : IBaseEntityRepository<ProductionRunSupplyStatus>
{
}
