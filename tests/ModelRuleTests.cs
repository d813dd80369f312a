/*
 * Unit tests of in-memory model rules, with no database: which batch ProductionRunModel treats as
 * current, how EggGraderModel spreads lanes over tracks, when a ProductionBatch counts as
 * complete, and what ProductionRunValidator requires.
 */
using Data.Context.Extensions;
using Shared.Common.Validators;
using Shared.Data.Entities;
using Shared.Data.Models;

namespace Backend.Tests;

public class ModelRuleTests
{
    [Fact]
    public void Current_batch_is_the_latest_by_date_then_sequence()
    {
        // A run with no batch list has no current batch.
        Assert.Null(new ProductionRunModel(new ProductionRun()).CurrentProductionBatch);

        var run = new ProductionRun
        {
            ProductionBatches =
            [
                new() { BatchCode = "yesterday-9", ProductionDate = DateTime.Today.AddDays(-1), LotSequenceNumber = 9 },
                new() { BatchCode = "today-2", ProductionDate = DateTime.Today, LotSequenceNumber = 2 },
                new() { BatchCode = "today-1", ProductionDate = DateTime.Today, LotSequenceNumber = 1 }
            ]
        };
        // Today beats yesterday despite yesterday's higher sequence 9, and among today's batches
        // sequence 2 beats 1.
        Assert.Equal("today-2", new ProductionRunModel(run).CurrentProductionBatch!.BatchCode);
    }

    [Fact]
    public void Lanes_are_split_evenly_over_tracks_in_order()
    {
        // 8 lanes over 2 tracks: (lane-1)*2/8+1 gives 1 for lanes 1 to 4 and 2 for lanes 5 to 8.
        var even = new EggGraderModel(new EggGrader { NumTracks = 2, NumLanes = 8 }).TrackLaneMappings;
        Assert.Equal([1, 2, 3, 4], even[1]);
        Assert.Equal([5, 6, 7, 8], even[2]);

        // 7 lanes over 3 tracks: (lane-1)*3/7+1 puts lanes 1-3 on track 1, 4-5 on track 2 and 6-7
        // on track 3, so sizes stay between 2 and 3 and together read 1..7 in order.
        var uneven = new EggGraderModel(new EggGrader { NumTracks = 3, NumLanes = 7 }).TrackLaneMappings;
        Assert.Equal(Enumerable.Range(1, 7), uneven.OrderBy(t => t.Key).SelectMany(t => t.Value));
        Assert.All(uneven.Values, lanes => Assert.InRange(lanes.Count, 2, 3));

        // A default grader has zero tracks, which takes the empty branch.
        Assert.Empty(new EggGraderModel(new EggGrader()).TrackLaneMappings);
    }

    [Fact]
    public void A_batch_is_complete_only_with_every_lot_field()
    {
        // Builds a batch with all five lot fields set. Each case below clears exactly one of them.
        ProductionBatch Complete() => new()
        {
            PackingCenterLocationId = Guid.NewGuid(), EggProductionSystemId = Guid.NewGuid(),
            ProductionBatchDocumentId = Guid.NewGuid(), BatchCode = "B1", TradeLotCode = "T1"
        };
        Assert.True(Complete().IsComplete());

        var incomplete = new Action<ProductionBatch>[]
        {
            b => b.PackingCenterLocationId = null, b => b.EggProductionSystemId = null,
            b => b.ProductionBatchDocumentId = null, b => b.BatchCode = "", b => b.TradeLotCode = null
        };
        foreach (var unset in incomplete)
        {
            var batch = Complete();
            unset(batch);
            Assert.False(batch.IsComplete());
        }
    }

    [Fact]
    public void A_run_needs_an_egg_grader_and_a_status()
    {
        var validator = new ProductionRunValidator();
        // The grader may be given as a loaded navigation with an id instead of the foreign key.
        Assert.True(validator.Validate(new ProductionRun { EggGrader = new() { Id = Guid.NewGuid() }, ProductionRunStatusId = Guid.NewGuid() }).IsValid);

        var noGrader = validator.Validate(new ProductionRun { ProductionRunStatusId = Guid.NewGuid() });
        var noStatus = validator.Validate(new ProductionRun { EggGraderId = Guid.NewGuid() });
        Assert.False(noGrader.IsValid);
        Assert.False(noStatus.IsValid);
        // Each missing field has its own reason.
        Assert.NotEqual(noGrader.Reason, noStatus.Reason);
    }
}
