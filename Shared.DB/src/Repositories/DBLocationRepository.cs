/*
 * Binds ILocationRepository to the generic EF Core repository, with no queries beyond the base
 * ones.
 */
using Shared.Data.DbContexts;
using Shared.Data.Entities;
using Shared.DB.Interfaces;

namespace Shared.DB.Repositories;

public class DBLocationRepository(AppDbContext dbContext)
    : DBBaseEntityRepository<Location>(dbContext),
        ILocationRepository
{
}
