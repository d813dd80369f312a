using Shared.Data.Entities;

namespace Shared.Data.Models;

/// <summary>
/// With 2 tracks and 6 lanes the map is {1:[1,2,3], 2:[4,5,6]}; it is rebuilt on every read.
/// </summary>
public class EggGraderModel(EggGrader entity)
{
    /// <summary>
    /// Número do track (1..NumTracks) e as suas lanes: as NumLanes lanes repartidas por ordem e por igual.
    /// </summary>
    public Dictionary<int, List<int>> TrackLaneMappings =>
        entity.NumTracks <= 0
            ? []
            : Enumerable.Range(1, entity.NumLanes)
                .GroupBy(lane => (lane - 1) * entity.NumTracks / entity.NumLanes + 1)
                .ToDictionary(g => g.Key, g => g.ToList());

    public EggGrader GetEntity() => entity;
}
