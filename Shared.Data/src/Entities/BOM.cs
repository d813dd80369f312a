/*
 * BOM entity with a fresh-egg quantity and its BOMLine list.
 */
namespace Shared.Data.Entities;

public class BOM : BaseEntity
{
    public decimal FreshEggQuantity { get; set; }
    public List<BOMLine>? Lines { get; set; }
}
