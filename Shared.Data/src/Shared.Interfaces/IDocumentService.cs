/*
 * Entity service for documents, with an extra document-specific save.
 */
using Shared.Data.Entities;

namespace Shared.Interfaces;

public interface IDocumentService : IBaseEntityService<Document>
{
    Task<Document> SaveDocumentAsync(Document document);
}
