/*
 * A single optional production date for selecting ProductionBatch rows.
 */
namespace Shared.Data.Filters;

public class ProductionBatchFilter
{
    public DateTime? ProductionDate { get; set; }
}
