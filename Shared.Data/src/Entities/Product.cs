/*
 * Product with a type, unit, production system, stock tracking type, activity status, egg grade
 * and egg-size mappings; ProductFilter matches several of these.
 */
namespace Shared.Data.Entities;

public class Product : BaseEntity
{
    public Guid? ProductTypeId { get; set; }
    public ProductType? ProductType { get; set; }
    public Guid? UOMId { get; set; }
    public UOM? UOM { get; set; }
    public Guid? EggProductionSystemId { get; set; }
    public EggProductionSystem? EggProductionSystem { get; set; }
    public Guid? StockTrackingTypeId { get; set; }
    public StockTrackingType? StockTrackingType { get; set; }
    public Guid? ActivityStatusId { get; set; }
    public ActivityStatus? ActivityStatus { get; set; }
    public Guid? EggGradeId { get; set; }
    public EggGrade? EggGrade { get; set; }
    /// <summary>
    /// ProductEggSizeMapping rows point back here through their ProductId.
    /// </summary>
    public List<ProductEggSizeMapping>? ProductEggSizeMappings { get; set; }
}
