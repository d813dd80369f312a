/*
 * Binds ILotTypeRepository to the generic EF Core repository, with no queries beyond the base
 * ones.
 */
using Shared.Data.DbContexts;
using Shared.Data.Entities;
using Shared.DB.Interfaces;

namespace Shared.DB.Repositories;

public class DBLotTypeRepository(AppDbContext dbContext)
    : DBBaseEntityRepository<LotType>(dbContext),
        ILotTypeRepository
{
}
