/*
 * One line of a Document, typed by DocumentLineType, with product, packaging, BOM, unit, ordered
 * and actual quantities, and allocations.
 */
using Shared.Data.Enums;

namespace Shared.Data.Entities;

public class DocumentLine : BaseEntity
{
    /// <summary>
    /// Overwritten with the parent document's id whenever SaveDocumentAsync saves the line.
    /// </summary>
    public Guid? DocumentId { get; set; }
    public DocumentLineType DocumentLineType { get; set; }
    public Guid? ProductId { get; set; }
    public Product? Product { get; set; }
    public Guid? ProductPackagingId { get; set; }
    public ProductPackaging? ProductPackaging { get; set; }
    public Guid? BOMId { get; set; }
    public BOM? BOM { get; set; }
    public Guid? UOMId { get; set; }
    public UOM? UOM { get; set; }
    public decimal OrderedQuantity { get; set; }
    public decimal Quantity { get; set; }
    public List<DocumentLineAllocation>? DocumentLineAllocations { get; set; }
}
