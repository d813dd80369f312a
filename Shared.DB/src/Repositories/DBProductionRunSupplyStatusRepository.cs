/*
 * Binds IProductionRunSupplyStatusRepository to the generic EF Core repository, adding no queries
 * beyond find, add, update and delete.
 */
using Shared.Data.DbContexts;
using Shared.Data.Entities;
using Shared.DB.Interfaces;

namespace Shared.DB.Repositories;

public class DBProductionRunSupplyStatusRepository(AppDbContext dbContext)
    : DBBaseEntityRepository<ProductionRunSupplyStatus>(dbContext),
        IProductionRunSupplyStatusRepository
{
}
