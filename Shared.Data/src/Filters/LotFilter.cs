/*
 * Criteria for DBLotService.GetAllAsync; every property is nullable, and the lot repository
 * applies them.
 */
namespace Shared.Data.Filters;

public class LotFilter
{
    public Guid? LotTypeId { get; set; }
    public Guid? ProductId { get; set; }
    public Guid? PackingCenterLocationId { get; set; }
    public DateTime? ProductionDate { get; set; }
    public int? SequenceNumber { get; set; }
}
