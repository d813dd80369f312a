/*
 * Saves a document tree in three levels (document, its lines, then each line's allocations)
 * through separate repositories, top down, so each child can take its parent's id. At every level,
 * a related object set as a navigation is turned into its foreign-key id and then cleared, and the
 * child list is held aside while the parent row is written, then put back. A new lot found on an
 * allocation is saved through the lot service before the allocation is written, so the allocation
 * can point at it.
 */
using Shared.Data.DbContexts;
using Shared.Data.Entities;
using Shared.DB.Interfaces;
using Shared.Events.Interfaces;
using Shared.Interfaces;

namespace Shared.DB.Services
{
    /// <summary>
    /// Only the document, line and allocation repositories and the lot service are used in this
    /// class; dbContext and entityEventStore are just handed on to the base class.
    /// </summary>
    public class DBDocumentService(
        AppDbContext dbContext,
        IDocumentRepository documentRepository,
        IDocumentLineRepository documentLineRepository,
        IDocumentLineAllocationRepository documentLineAllocationRepository,
        ILotService lotService,
        IEntityEventStore entityEventStore) : DBBaseEntityService<Document>(dbContext, documentRepository, entityEventStore), IDocumentService
    {
        /// <summary>
        /// Grava o documento, as suas linhas e as alocações das linhas (na transação de quem chama);
        /// um lote novo a que uma alocação aponte é gravado primeiro.
        /// </summary>
        public async Task<Document> SaveDocumentAsync(Document document)
        {
            // A null navigation leaves the document's SeriesId as the caller set it; a set
            // navigation's Id wins over it. Because the navigation is cleared, the returned
            // document has Series null even if the caller filled it.
            if (document.Series != null)
            {
                document.SeriesId = document.Series.Id;
                document.Series = null;
            }

            if (document.OriginLocation != null)
            {
                document.OriginLocationId = document.OriginLocation.Id;
                document.OriginLocation = null;
            }

            if (document.DestinationLocation != null)
            {
                document.DestinationLocationId = document.DestinationLocation.Id;
                document.DestinationLocation = null;
            }

            // The lines are held aside and the property cleared, so the base save writes only the
            // document row. A null list becomes an empty List here, so a caller who passed null
            // gets back an empty list.
            var documentLines = document.DocumentLines == null ? [] : document.DocumentLines;
            document.DocumentLines = null;

            // The loop below reads document.Id from the returned instance, so a new document must
            // have its id once SaveAsync returns.
            document = await SaveAsync(document);

            foreach (var documentLine in documentLines)
            {
                // Every line gets this document's id, overwriting any DocumentId it arrived with;
                // lines are saved in list order, each awaited before the next.
                documentLine.DocumentId = document.Id;
                await SaveDocumentLineAsync(documentLine);
            }

            // The caller gets back the same line objects, now with ids and with their own
            // navigations cleared.
            document.DocumentLines = documentLines;

            return document;
        }

        /// <summary>
        /// Same steps one level down: swap four navigations for ids, hold the allocations aside,
        /// add or update the line, then save its allocations.
        /// </summary>
        private async Task SaveDocumentLineAsync(DocumentLine documentLine)
        {
            if (documentLine.Product != null)
            {
                documentLine.ProductId = documentLine.Product.Id;
                documentLine.Product = null;
            }

            if (documentLine.ProductPackaging != null)
            {
                documentLine.ProductPackagingId = documentLine.ProductPackaging.Id;
                documentLine.ProductPackaging = null;
            }

            if (documentLine.BOM != null)
            {
                documentLine.BOMId = documentLine.BOM.Id;
                documentLine.BOM = null;
            }

            if (documentLine.UOM != null)
            {
                documentLine.UOMId = documentLine.UOM.Id;
                documentLine.UOM = null;
            }

            // As with the document's lines, a null allocation list comes back as an empty list.
            var documentLineAllocations = documentLine.DocumentLineAllocations == null ? [] : documentLine.DocumentLineAllocations;
            documentLine.DocumentLineAllocations = null;

            // A line with no Id is added, otherwise updated. The allocations below read
            // documentLine.Id afterwards, so AddAsync must leave the new id on this same object.
            if (!documentLine.Id.HasValue)
            {
                await documentLineRepository.AddAsync(documentLine);
            }
            else
            {
                await documentLineRepository.UpdateAsync(documentLine);
            }

            foreach (var documentLineAllocation in documentLineAllocations)
            {
                // DocumentId comes from the line, which the caller loop has already given the
                // document's id; both keys overwrite what the allocation held.
                documentLineAllocation.DocumentId = documentLine.DocumentId;
                documentLineAllocation.DocumentLineId = documentLine.Id;
                await SaveDocumentLineAllocationAsync(documentLineAllocation);
            }

            documentLine.DocumentLineAllocations = documentLineAllocations;
        }

        /// <summary>
        /// Turns eight navigations into ids, creating the lot first when it is new, then adds or
        /// updates the allocation row.
        /// </summary>
        private async Task SaveDocumentLineAllocationAsync(DocumentLineAllocation documentLineAllocation)
        {
            if (documentLineAllocation.Lot != null)
            {
                // A lot with no Id is saved first so that a key exists for LotId; a lot that
                // already has an Id is only referenced here, not saved. The save's return value is
                // not used, so the Id must be set on this same Lot instance.
                if (!documentLineAllocation.Lot.Id.HasValue)
                {
                    await lotService.SaveAsync(documentLineAllocation.Lot);
                }

                documentLineAllocation.LotId = documentLineAllocation.Lot.Id;
                documentLineAllocation.Lot = null;
            }

            if (documentLineAllocation.Product != null)
            {
                documentLineAllocation.ProductId = documentLineAllocation.Product.Id;
                documentLineAllocation.Product = null;
            }

            if (documentLineAllocation.UOM != null)
            {
                documentLineAllocation.UOMId = documentLineAllocation.UOM.Id;
                documentLineAllocation.UOM = null;
            }

            if (documentLineAllocation.OriginHandlingUnit != null)
            {
                documentLineAllocation.OriginHandlingUnitId = documentLineAllocation.OriginHandlingUnit.Id;
                documentLineAllocation.OriginHandlingUnit = null;
            }

            if (documentLineAllocation.OriginLocation != null)
            {
                documentLineAllocation.OriginLocationId = documentLineAllocation.OriginLocation.Id;
                documentLineAllocation.OriginLocation = null;
            }

            if (documentLineAllocation.DestinationLocation != null)
            {
                documentLineAllocation.DestinationLocationId = documentLineAllocation.DestinationLocation.Id;
                documentLineAllocation.DestinationLocation = null;
            }

            if (documentLineAllocation.ProductionBatch != null)
            {
                documentLineAllocation.ProductionBatchId = documentLineAllocation.ProductionBatch.Id;
                documentLineAllocation.ProductionBatch = null;
            }

            if (documentLineAllocation.EggSize != null)
            {
                documentLineAllocation.EggSizeId = documentLineAllocation.EggSize.Id;
                documentLineAllocation.EggSize = null;
            }

            // The same add-or-update choice as for lines, based on whether Id is set.
            if (!documentLineAllocation.Id.HasValue)
            {
                await documentLineAllocationRepository.AddAsync(documentLineAllocation);
            }
            else
            {
                await documentLineAllocationRepository.UpdateAsync(documentLineAllocation);
            }
        }
    }
}
