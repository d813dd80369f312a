/*
 * Links a PackSpec to a product, with both held as ids.
 */
namespace Shared.Data.Entities;

public class PackSpecProduct : BaseEntity
{
    public Guid? PackSpecId { get; set; }
    public Guid? ProductId { get; set; }
}
