/*
 * Repository for production run statuses that adds nothing of its own; all queries and writes come
 * from the generic base class.
 */
using Microsoft.EntityFrameworkCore;
using Shared.Data.DbContexts;
using Shared.Data.Entities;
using Shared.DB.Interfaces;

namespace Shared.DB.Repositories;

public class DBProductionRunStatusRepository(AppDbContext dbContext)
    : DBBaseEntityRepository<ProductionRunStatus>(dbContext),
        IProductionRunStatusRepository
{
}
