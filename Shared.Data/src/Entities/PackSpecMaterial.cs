/*
 * A material linked to a PackSpecLevel only by its id.
 */
namespace Shared.Data.Entities;

public class PackSpecMaterial : BaseEntity
{
    public Guid? PackSpecLevelId { get; set; }
}
