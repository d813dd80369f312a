/*
 * Pairs a product id with an egg size, held as an id and a navigation.
 */
namespace Shared.Data.Entities;

public class ProductEggSizeMapping : BaseEntity
{
    public Guid? ProductId { get; set; }
    public Guid? EggSizeId { get; set; }
    public EggSize? EggSize { get; set; }
}
