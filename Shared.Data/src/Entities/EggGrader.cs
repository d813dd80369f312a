/*
 * Holds NumTracks and NumLanes counts and is referenced by ProductionRun.
 */
namespace Shared.Data.Entities;

public class EggGrader : BaseEntity
{
    public int NumTracks { get; set; }
    public int NumLanes { get; set; }
}
