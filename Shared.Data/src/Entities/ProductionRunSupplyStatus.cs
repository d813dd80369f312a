/*
 * Supply status identified by a Code string.
 */
namespace Shared.Data.Entities;

public class ProductionRunSupplyStatus : BaseEntity
{
    public string? Code { get; set; }
}
