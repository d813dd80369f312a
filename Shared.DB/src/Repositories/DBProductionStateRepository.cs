/*
 * Binds IProductionStateRepository to the generic EF Core repository, adding no queries beyond the
 * base ones.
 */
using Shared.Data.DbContexts;
using Shared.Data.Entities;
using Shared.DB.Interfaces;

namespace Shared.DB.Repositories;

public class DBProductionStateRepository(AppDbContext dbContext)
    : DBBaseEntityRepository<ProductionState>(dbContext),
        IProductionStateRepository
{
}
