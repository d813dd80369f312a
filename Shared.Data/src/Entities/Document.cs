/*
 * Document header with a date, series, planned and produced quantities, origin and destination
 * locations, and lines. Each navigation has a matching id, which DBDocumentService fills in on
 * save.
 */
namespace Shared.Data.Entities;

public class Document : BaseEntity
{
    public DateTime Date { get; set; }
    public Guid? SeriesId { get; set; }
    public Series? Series { get; set; }
    public decimal QuantityPlanned { get; set; }
    public decimal QuantityProduced { get; set; }
    public Guid? OriginLocationId { get; set; }
    public Location? OriginLocation { get; set; }
    public Guid? DestinationLocationId { get; set; }
    public Location? DestinationLocation { get; set; }
    public List<DocumentLine>? DocumentLines { get; set; }
}
