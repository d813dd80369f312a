/*
 * Binds IDocumentLineAllocationRepository to the generic EF Core repository, with no queries
 * beyond find, add, update and delete.
 */
using Shared.Data.DbContexts;
using Shared.Data.Entities;
using Shared.DB.Interfaces;

namespace Shared.DB.Repositories;

public class DBDocumentLineAllocationRepository(AppDbContext dbContext)
    : DBBaseEntityRepository<DocumentLineAllocation>(dbContext),
        IDocumentLineAllocationRepository
{
}
