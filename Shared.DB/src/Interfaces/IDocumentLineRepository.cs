/*
 * Repository contract for DocumentLine with only the base find, add, update and delete.
 */
using Shared.Data.Entities;

namespace Shared.DB.Interfaces;

public interface IDocumentLineRepository : IBaseEntityRepository<DocumentLine>
{
}
