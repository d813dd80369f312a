/*
 * Criteria for DBProductService.GetAllAsync, including a list of product type ids.
 */
namespace Shared.Data.Filters;

public class ProductFilter
{
    public Guid? ActivityStatusId { get; set; }
    public List<Guid>? ProductTypeIds { get; set; }
    public Guid? EggProductionSystemId { get; set; }
    public Guid? EggGradeId { get; set; }
}
