/*
 * Integration tests of the production run service and ProductionReplenishmentService on a seeded
 * TestDatabase. Scenario seeds one egg grader with its reference data and builds an unsaved run.
 * Start seeds, saves that run and returns all three, and Load reads a run back with batches,
 * products, supplies and their batch rows, soft-deleted ones included. Tests call service actions
 * inside In, then check the stored rows, the lines that counted units write to the batch document,
 * and the replenishment lists.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Shared.Common.Services;
using Shared.Common.Util;
using Shared.Data.DbContexts;
using Shared.Data.Entities;
using Shared.Data.Enums;
using Shared.Data.Exceptions;
using Shared.Data.Models;
using Shared.Events;
using Shared.Events.Interfaces;
using Shared.Interfaces;

namespace Backend.Tests;

public class ProductionRunServiceTests
{
    /// <summary>
    /// GTIN of the scenario's packaging, which the increment calls use to pick the run product.
    /// </summary>
    private const string Gtin = "5601234567890";

    private static Guid Id() => Guid.NewGuid();

    /// <summary>
    /// An egg grader (2 tracks, 4 lanes) running one product on lane 1, fed on zone 1 by an accumulator
    /// and by a stock supply; the product's BOM holds a box and its packaging two labels.
    /// </summary>
    private sealed class Scenario
    {
        /// <summary>
        /// Ids fixed per Scenario instance, so a test can seed rows and later assert against the
        /// same ids.
        /// </summary>
        public Guid Grader = Id(), Status = Id(), Active = Id(), PackingCentre = Id(), Origin = Id(), Pavillion = Id(),
            System = Id(), Series = Id(), Packing = Id(), SizeM = Id(), SizeL = Id(), Product = Id(), Hatchery = Id(),
            StockEgg = Id(), StockLot = Id(), Box = Id(), Label = Id(), Bom = Id(), Packaging = Id(), Document = Id(),
            StockEggLevel = Id();

        /// <summary>
        /// stockEggs sets the quantity of the only stock level of the stock-supply lot, so 0 leaves
        /// that supply empty.
        /// </summary>
        public async Task Seed(TestDatabase db, decimal stockEggs = 100)
        {
            // A second production system, given to the stock egg product so it differs from the
            // hatchery product's system.
            var otherSystem = Id();
            // The hatchery product is an active grade A raw egg of System, the same system the
            // accumulator supply uses. Only the pavilion has a producer code, PT123, and the
            // origin holds 50 boxes with no lot.
            await db.Add(
                new EggGrader { Id = Grader, NumTracks = 2, NumLanes = 4 },
                new ProductionRunStatus { Id = Status, Code = "in_progress" },
                new ProductionRunSupplyStatus { Id = Active, Code = "active" },
                new Location { Id = PackingCentre },
                new Location { Id = Origin },
                new Location { Id = Pavillion, EggProducerCode = "PT123" },
                new EggProductionSystem { Id = System },
                new EggProductionSystem { Id = otherSystem },
                new Series { Id = Series },
                new ProductType { Id = Packing, Code = "packingmaterial" },
                new EggSize { Id = SizeM },
                new EggSize { Id = SizeL },
                new Product { Id = Product, UOMId = UOM.BaseUnitId, ProductEggSizeMappings =
                    [new() { EggSizeId = SizeM }, new() { EggSizeId = SizeL }] },
                new Product { Id = Hatchery, ProductTypeId = ProductType.RawEggId, ActivityStatusId = ActivityStatus.ActiveId,
                    EggGradeId = EggGrade.AId, EggProductionSystemId = System },
                new Product { Id = StockEgg, ProductTypeId = ProductType.RawEggId, EggProductionSystemId = otherSystem },
                new Product { Id = Box, ProductTypeId = Packing, UOMId = UOM.BaseUnitId },
                new Product { Id = Label, ProductTypeId = Packing, UOMId = UOM.BaseUnitId },
                new Lot { Id = StockLot, ProductId = StockEgg, ProductionDate = DateTime.Today.AddDays(-1) },
                new StockLevel { Id = StockEggLevel, ProductId = StockEgg, LotId = StockLot, LocationId = Origin, Quantity = stockEggs },
                new StockLevel { ProductId = Box, LocationId = Origin, Quantity = 50 },
                new BOM { Id = Bom, FreshEggQuantity = 6, Lines = [new() { ProductId = Box, ProductQuantity = 1 }] },
                new ProductPackaging { Id = Packaging, GTIN = Gtin, Quantity = 1, ProductPackagingLines =
                    [new() { ProductId = Label, Quantity = 2 }] },
                new Document { Id = Document, Date = DateTime.Today, SeriesId = Series, QuantityPlanned = 10, OriginLocationId = Origin });
        }

        /// <summary>
        /// Builds a new unsaved run on each call: the product on lane 1 and two active zone 1
        /// supplies, an accumulator from the pavilion and a stock supply of the stock lot.
        /// </summary>
        public ProductionRun NewRun()
        {
            // The batch sets all five fields the completeness rule checks, and its document is the
            // seeded one, planned for 10 units.
            var batch = new ProductionBatch
            {
                ProductionDate = DateTime.Today, LotSequenceNumber = 1, BatchCode = "B1", TradeLotCode = "T1",
                PackingCenterLocationId = PackingCentre, EggProductionSystemId = System, ProductionBatchDocumentId = Document,
                EggProducerCode = "PT123", LayDate = DateTime.Today
            };
            return new ProductionRun
            {
                EggGraderId = Grader,
                ProductionRunStatusId = Status,
                OriginLocationId = Origin,
                ProductionBatches = [batch],
                ProductionRunProducts =
                [
                    new()
                    {
                        // The same batch object is linked here and in the accumulator supply, so
                        // both rows point to the one saved batch.
                        ProductId = Product, BOMId = Bom, ProductPackagingId = Packaging, Lanes = [1],
                        ProductionRunProductBatches = [new() { ProductionBatch = batch }]
                    }
                ],
                ProductionRunSupplies =
                [
                    new() { Zones = ["1"], InfeedTypeCode = InfeedTypeCode.Accumulator, PavillionId = Pavillion,
                        EggProductionSystemId = System, ProductionRunSupplyStatusId = Active,
                        ProductionRunSupplyBatches = [new() { ProductionBatch = batch }] },
                    new() { Zones = ["1"], InfeedTypeCode = InfeedTypeCode.Stock, LotId = StockLot, ProductionRunSupplyStatusId = Active }
                ]
            };
        }
    }

    /// <summary>
    /// The caller owns the returned database and must dispose it, as the tests do with using var
    /// _db.
    /// </summary>
    private static async Task<(TestDatabase Db, Scenario Scenario, ProductionRun Run)> Start(decimal stockEggs = 100)
    {
        var db = new TestDatabase();
        var scenario = new Scenario();
        await scenario.Seed(db, stockEggs);
        // SaveAsync returns the saved run, whose Id the tests use afterwards.
        var run = await db.In(sp => sp.GetRequiredService<IProductionRunService>().SaveAsync(scenario.NewRun()));
        return (db, scenario, run);
    }

    /// <summary>
    /// IgnoreQueryFilters makes soft-deleted child rows visible, which the save test needs in order
    /// to check deletions.
    /// </summary>
    private static Task<ProductionRun> Load(TestDatabase db, Guid runId) => db.In(async sp =>
        await sp.GetRequiredService<AppDbContext>().ProductionRuns.AsNoTracking().IgnoreQueryFilters()
            .Include(r => r.ProductionBatches)
            .Include(r => r.ProductionRunProducts!).ThenInclude(p => p.ProductionRunProductBatches)
            .Include(r => r.ProductionRunSupplies!).ThenInclude(s => s.ProductionRunSupplyBatches)
            .SingleAsync(r => r.Id == runId));

    [Fact]
    public async Task Save_adds_updates_and_deletes_children_and_raises_events()
    {
        using var db = new TestDatabase();
        var scenario = new Scenario();
        await scenario.Seed(db);
        // Create, find and update share one In call, so the events of both saves land in the same
        // store.
        var (runId, events) = await db.In(async sp =>
        {
            var service = sp.GetRequiredService<IProductionRunService>();
            var created = await service.SaveAsync(scenario.NewRun());
            // The children are loaded so the update can change, replace and remove them.
            var saved = (await service.FindByIdAsync(created.Id!.Value, ["ProductionBatches",
                "ProductionRunProducts.ProductionRunProductBatches", "ProductionRunSupplies.ProductionRunSupplyBatches"]))!;
            // The update changes a batch field, replaces the product's batch links with a new one
            // to the same batch, drops the stock supply and adds a zone 2 supply.
            saved.ProductionBatches![0].BatchCode = "B1-changed";
            saved.ProductionRunProducts![0].ProductionRunProductBatches = [new() { ProductionBatchId = saved.ProductionBatches[0].Id }];
            saved.ProductionRunSupplies!.RemoveAll(s => s.InfeedTypeCode == InfeedTypeCode.Stock);
            saved.ProductionRunSupplies.Add(new() { Zones = ["2"], InfeedTypeCode = InfeedTypeCode.Stock });
            await service.SaveAsync(saved);
            return (created.Id.Value, ((EntityEventStore)sp.GetRequiredService<IEntityEventStore>()).Events);
        });

        // Exactly two events, both for the run: the child changes raise none of their own.
        Assert.Collection(events,
            e => Assert.IsType<EntityCreatedEvent<ProductionRun>>(e),
            e => Assert.IsType<EntityUpdatedEvent<ProductionRun>>(e));
        var again = await Load(db, runId);
        Assert.Equal("B1-changed", Assert.Single(again.ProductionBatches!).BatchCode);
        var productBatches = again.ProductionRunProducts![0].ProductionRunProductBatches!;
        // Replacing the list soft-deletes the old link instead of removing it, leaving one deleted
        // and one live link.
        Assert.Equal([true, false], productBatches.OrderByDescending(b => b.IsDeleted).Select(b => b.IsDeleted));
        // The live supplies are the accumulator on zone 1 and the new one on zone 2.
        Assert.Equal(["1", "2"], again.ProductionRunSupplies!.Where(s => !s.IsDeleted).Select(s => s.Zones[0]).Order());
        // The dropped stock supply is kept as a row, marked deleted.
        Assert.Single(again.ProductionRunSupplies!, s => s.IsDeleted && s.LotId == scenario.StockLot);
        // Only the accumulator ever had a supply batch row.
        Assert.Single(again.ProductionRunSupplies!.SelectMany(s => s.ProductionRunSupplyBatches!));

        // A run without a status fails validation, and the save throws with the validator's reason
        // after this prefix.
        var invalid = await Assert.ThrowsAsync<Exception>(() => db.In(sp =>
            sp.GetRequiredService<IProductionRunService>().SaveAsync(new ProductionRun { EggGraderId = scenario.Grader })));
        Assert.StartsWith("Ciclo produção inválido: ", invalid.Message);
    }

    [Fact]
    public async Task Batch_actions_set_flags_and_quantities()
    {
        // The scenario is discarded because only ids from the loaded run are needed.
        var (db, _, run) = await Start();
        using var _db = db;
        var saved = await Load(db, run.Id!.Value);
        Guid runId = saved.Id!.Value, batchId = saved.ProductionBatches![0].Id!.Value;
        // Single works because only the accumulator supply has a supply batch.
        var supplyBatchId = saved.ProductionRunSupplies!.SelectMany(s => s.ProductionRunSupplyBatches!).Single().Id!.Value;

        await db.In(async sp =>
        {
            var service = sp.GetRequiredService<IProductionRunService>();
            await service.SetBatchAwaitingConfirmationAsync(runId, batchId, true);
            await service.ConfirmBatchFinishedProductsAsync(runId, batchId);
            await service.ConfirmBatchByproductsAsync(runId, batchId);
            // Records 3 cracked and 2 dirty eggs on the supply batch and confirms it.
            await service.ConfirmSupplyBatchAsync(runId, batchId, supplyBatchId, 3m, 2m);
            // An unknown run, batch or supply batch id all raise the same
            // ProductionRunNotFoundException.
            await Assert.ThrowsAsync<ProductionRunNotFoundException>(() => service.ConfirmBatchByproductsAsync(Id(), batchId));
            await Assert.ThrowsAsync<ProductionRunNotFoundException>(() => service.ConfirmBatchFinishedProductsAsync(runId, Id()));
            await Assert.ThrowsAsync<ProductionRunNotFoundException>(() => service.ConfirmSupplyBatchAsync(runId, batchId, Id(), 0, 0));
            return 0;
        });

        var after = await Load(db, runId);
        var batch = after.ProductionBatches![0];
        Assert.True(batch.IsAwaitingConfirmation && batch.FinishedGoodsConfirmed && batch.ByproductsConfirmed);
        var supplyBatch = after.ProductionRunSupplies!.SelectMany(s => s.ProductionRunSupplyBatches!).Single();
        Assert.True(supplyBatch.IsConfirmed);
        Assert.Equal((3m, 2m), (supplyBatch.CrackedQuantity, supplyBatch.DirtyQuantity));
    }

    [Fact]
    public async Task Reported_unit_counts_on_run_product_and_its_batch()
    {
        var (db, scenario, run) = await Start();
        using var _db = db;
        // Two reported counts, found through the grader and the GTIN.
        for (var i = 0; i < 2; i++)
        {
            await db.In(sp => sp.GetRequiredService<IProductionRunService>()
                .IncrementProductionRunProductReportedQuantityByEggGraderIdAsync(scenario.Grader, Gtin));
        }

        var product = (await Load(db, run.Id!.Value)).ProductionRunProducts![0];
        // Reported counts change only ReportedQuantity, on the run product and on its batch link.
        // Quantity stays 0.
        Assert.Equal((2m, 0m), (product.ReportedQuantity, product.Quantity));
        Assert.Equal(2m, product.ProductionRunProductBatches![0].ReportedQuantity);
        // A GTIN that no run product uses raises ProductionRunProductNotFoundException.
        await Assert.ThrowsAsync<ProductionRunProductNotFoundException>(() => db.In(sp => sp.GetRequiredService<IProductionRunService>()
            .IncrementProductionRunProductReportedQuantityByEggGraderIdAsync(scenario.Grader, "000")));
    }

    [Fact]
    public async Task Produced_units_fill_the_batch_document()
    {
        var (db, scenario, run) = await Start();
        using var _db = db;
        // One automatic count and one manual count.
        foreach (var isManual in new[] { false, true })
        {
            await db.In(sp => sp.GetRequiredService<IProductionRunService>()
                .IncrementProductionRunProductQuantityByEggGraderIdAsync(scenario.Grader, Gtin, isManual));
        }

        var product = (await Load(db, run.Id!.Value)).ProductionRunProducts![0];
        // Both raise Quantity, to 2, but only one of them also raises ReportedQuantity, giving 1.
        // The batch link mirrors both numbers.
        Assert.Equal((2m, 1m), (product.Quantity, product.ReportedQuantity));
        Assert.Equal((2m, 1m), (product.ProductionRunProductBatches![0].Quantity, product.ProductionRunProductBatches[0].ReportedQuantity));

        await db.In(async sp =>
        {
            var context = sp.GetRequiredService<AppDbContext>();
            // Reloads the batch document with its lines, allocations, lots and trade lots.
            var document = await context.Documents.Include(d => d.DocumentLines!).ThenInclude(l => l.DocumentLineAllocations!)
                .ThenInclude(a => a.Lot!).ThenInclude(l => l.TradeLot).SingleAsync(d => d.Id == scenario.Document);
            // QuantityProduced follows the produced count, 2.
            Assert.Equal(2m, document.QuantityProduced);

            // The finished-product line and its single allocation hold 2, on a finished-product
            // lot coded B1 with trade lot T1 taken from the batch.
            var finished = Assert.Single(document.DocumentLines!, l => l.DocumentLineType == DocumentLineType.FinishedProduct);
            var finishedAllocation = Assert.Single(finished.DocumentLineAllocations!);
            Assert.Equal((2m, 2m), (finished.Quantity, finishedAllocation.Quantity));
            Assert.Equal(("B1", "T1", LotType.FinishedProductId), (finishedAllocation.Lot!.Code, finishedAllocation.Lot.TradeLot!.Code, finishedAllocation.Lot.LotTypeId));

            var eggs = Assert.Single(document.DocumentLines!, l => l.DocumentLineType == DocumentLineType.EggInput);
            // 2 units times the BOM's 6 fresh eggs gives 12 eggs in.
            Assert.Equal(12m, eggs.Quantity);
            // The 12 eggs are split into four allocations of 3, half from the pavilion and half
            // from the stock lot, matching the two supplies on zone 1.
            Assert.Equal(4, eggs.DocumentLineAllocations!.Count);
            Assert.All(eggs.DocumentLineAllocations, a => Assert.Equal(3m, a.Quantity));
            // The pavilion allocations share one lot, stored with the raw-egg lot type.
            var hatcheryLot = Assert.Single(eggs.DocumentLineAllocations.Where(a => a.OriginLocationId == scenario.Pavillion).Select(a => a.LotId).Distinct());
            Assert.Equal(LotType.RawEggId, (await context.Lots.SingleAsync(l => l.Id == hatcheryLot)).LotTypeId);
            // The other two allocations draw on the seeded stock lot.
            Assert.Equal(2, eggs.DocumentLineAllocations.Count(a => a.LotId == scenario.StockLot));

            // One line each for the box and the label. The box gives 1 per unit times 2 = 2, and
            // the label gives 2 per packaging of 1 times 2 = 4.
            var components = document.DocumentLines!.Where(l => l.DocumentLineType == DocumentLineType.ComponentSupply).ToList();
            Assert.Equal(new[] { scenario.Box, scenario.Label }.Order(), components.Select(l => l.ProductId!.Value).Order());
            Assert.Equal([2m, 4m], components.OrderBy(l => l.ProductId == scenario.Label).Select(l => Assert.Single(l.DocumentLineAllocations!).Quantity));
            return 0;
        });

        // An unknown GTIN is refused the same way for produced counts.
        await Assert.ThrowsAsync<ProductionRunProductNotFoundException>(() => db.In(sp => sp.GetRequiredService<IProductionRunService>()
            .IncrementProductionRunProductQuantityByEggGraderIdAsync(scenario.Grader, "000", false)));
    }

    [Fact]
    public async Task A_run_without_bom_fed_by_two_accumulators_takes_one_egg_a_unit()
    {
        using var db = new TestDatabase();
        var scenario = new Scenario();
        await scenario.Seed(db);
        var run = scenario.NewRun();
        // Without a BOM there is no fresh egg quantity per unit to apply.
        run.ProductionRunProducts![0].BOMId = null;
        // The stock supply is replaced by a second accumulator on the same zone and pavilion.
        run.ProductionRunSupplies = [run.ProductionRunSupplies![0], new() { Zones = ["1"], InfeedTypeCode = InfeedTypeCode.Accumulator,
            PavillionId = scenario.Pavillion, EggProductionSystemId = scenario.System, ProductionRunSupplyStatusId = scenario.Active }];
        await db.In(sp => sp.GetRequiredService<IProductionRunService>().SaveAsync(run));
        for (var i = 0; i < 2; i++)
        {
            await db.In(sp => sp.GetRequiredService<IProductionRunService>()
                .IncrementProductionRunProductQuantityByEggGraderIdAsync(scenario.Grader, Gtin, false));
        }

        var eggs = await db.In(sp => sp.GetRequiredService<AppDbContext>().DocumentLines
            .SingleAsync(l => l.DocumentId == scenario.Document && l.DocumentLineType == DocumentLineType.EggInput));
        // Each unit takes one egg, so 2 units give 2, and the second accumulator does not double
        // that.
        Assert.Equal(2m, eggs.Quantity);
    }

    [Fact]
    public async Task A_stock_supply_without_stock_is_refused()
    {
        // The stock egg level is seeded at 0.
        var (db, scenario, _) = await Start(stockEggs: 0);
        using var _db = db;
        var error = await Assert.ThrowsAsync<Exception>(() => db.In(sp => sp.GetRequiredService<IProductionRunService>()
            .IncrementProductionRunProductQuantityByEggGraderIdAsync(scenario.Grader, Gtin, false)));
        // With the stock supply empty, the produced count fails with this message.
        Assert.Equal("Sem abastecimento", error.Message);
    }

    [Fact]
    public async Task Replenishments_come_from_stock_supplies_and_components_oldest_first()
    {
        var (db, scenario, run) = await Start();
        using var _db = db;
        Guid newerLot = Id(), olderLot = Id();
        var newerBoxes = new StockLevel { ProductId = scenario.Box, LotId = newerLot, LocationId = scenario.Origin, Quantity = 7 };
        var olderBoxes = new StockLevel { ProductId = scenario.Box, LotId = olderLot, LocationId = scenario.Origin, Quantity = 5 };
        // Adds box stock at the origin: a newer lot with 7 and an older lot with 5, plus a zero
        // row of the older lot and 10 boxes at the pavilion, which is not the origin.
        await db.Add(
            new Lot { Id = newerLot, ProductId = scenario.Box, ProductionDate = DateTime.Today.AddDays(-1) },
            new Lot { Id = olderLot, ProductId = scenario.Box, ProductionDate = DateTime.Today.AddDays(-5) },
            newerBoxes,
            olderBoxes,
            new StockLevel { ProductId = scenario.Box, LotId = olderLot, LocationId = scenario.Origin, Quantity = 0 },
            new StockLevel { ProductId = scenario.Box, LocationId = scenario.Pavillion, Quantity = 10 });

        var (all, available) = await db.In(async sp =>
        {
            // The run is loaded with ProductionRunUtil.Includes, so the supply status, lot product
            // and BOM and packaging lines are there for the service.
            var model = new ProductionRunModel((await sp.GetRequiredService<IProductionRunService>().FindByIdAsync(run.Id!.Value, ProductionRunUtil.Includes))!);
            var replenishments = sp.GetRequiredService<ProductionReplenishmentService>();
            var productionRunProductId = model.ProductionRunProducts[0].Id;
            // The same model is computed twice: first all products, then only those with stock.
            return (await replenishments.CalculateReplenishmentsAsync(model, productionRunProductId, false),
                await replenishments.CalculateReplenishmentsAsync(model, productionRunProductId, true));
        });

        // The stock egg comes from the stock supply, and the box and label from the BOM and
        // packaging.
        Assert.Equal(new[] { scenario.StockEgg, scenario.Box, scenario.Label }.Order(), all.Select(r => r.Product.Id!.Value).Order());
        var eggs = all.Single(r => r.Product.Id == scenario.StockEgg);
        Assert.Equal("rawegg", eggs.Product.ProductType!.Code);
        // The stock lot's single level, found by lot with no location filter.
        Assert.Equal(scenario.StockEggLevel, Assert.Single(eggs.Lines).StockLevel.Id);
        var boxes = all.Single(r => r.Product.Id == scenario.Box).Lines.Select(l => l.StockLevel.Id).ToList();
        // Three box rows: the seeded 50 with no lot, the older 5 and the newer 7. The 0 row and
        // the pavilion's 10 are dropped.
        Assert.Equal(3, boxes.Count);
        // The older lot comes before the newer one.
        Assert.True(boxes.IndexOf(olderBoxes.Id) < boxes.IndexOf(newerBoxes.Id));
        // No label stock was seeded, so the label's entry is empty.
        Assert.Empty(all.Single(r => r.Product.Id == scenario.Label).Lines);
        Assert.DoesNotContain(available, r => r.Product.Id == scenario.Label);
        // onlyAvailable drops the empty label entry, leaving egg and box.
        Assert.Equal(2, available.Count);
    }
}
