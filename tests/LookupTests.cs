/*
 * Integration tests of repository and service lookups against a TestDatabase. Most tests seed rows
 * with Add and then run their queries inside In, whose callback gets a service provider for
 * resolving repositories and services. The seeds mix matching rows with decoys (other parents,
 * other codes, soft-deleted rows), so each count checks that a filter really narrows. The last
 * test also reads the event store to check that saves raise created and updated events in order.
 */
using Microsoft.Extensions.DependencyInjection;
using Shared.Data;
using Shared.Data.Entities;
using Shared.Data.Filters;
using Shared.DB.Interfaces;
using Shared.Events;
using Shared.Events.Interfaces;
using Shared.Interfaces;

namespace Backend.Tests;

public class LookupTests
{
    /// <summary>
    /// A fresh random id for every call, so seeded rows never collide.
    /// </summary>
    private static Guid Id() => Guid.NewGuid();

    [Fact]
    public async Task Pack_specs_by_code_and_their_parts()
    {
        using var db = new TestDatabase();
        Guid packSpecId = Id(), levelId = Id(), productId = Id();
        // PS6, the level under an unknown pack spec and rows without parts are decoys: each lookup
        // must return only the one row tied to PS12 or its single level.
        await db.Add(
            new PackSpec { Id = packSpecId, Code = "PS12", Name = "Caixa 12" },
            new PackSpec { Code = "PS6", Name = "Caixa 6" },
            new PackSpecLevel { Id = levelId, PackSpecId = packSpecId },
            new PackSpecLevel { PackSpecId = Id() },
            new PackSpecMaterial { PackSpecLevelId = levelId },
            new PackSpecOperationType { PackSpecId = packSpecId },
            new PackSpecProduct { PackSpecId = packSpecId, ProductId = productId });

        await db.In(async sp =>
        {
            Assert.Equal(packSpecId, (await sp.GetRequiredService<IPackSpecRepository>().FindByCodeAsync("PS12"))!.Id);
            // An unknown code gives null rather than throwing.
            Assert.Null(await sp.GetRequiredService<IPackSpecRepository>().FindByCodeAsync("PS24"));
            Assert.Equal(levelId, Assert.Single(await sp.GetRequiredService<IPackSpecLevelRepository>().GetByPackSpecIdAsync(packSpecId)).Id);
            Assert.Single(await sp.GetRequiredService<IPackSpecMaterialRepository>().GetByPackSpecLevelIdAsync(levelId));
            Assert.Single(await sp.GetRequiredService<IPackSpecOperationTypeRepository>().GetByPackSpecIdAsync(packSpecId));
            Assert.Single(await sp.GetRequiredService<IPackSpecProductRepository>().GetByPackSpecIdAsync(packSpecId));
            // The product lookup runs the other way, from a product to the pack spec row that
            // lists it.
            Assert.Equal(packSpecId, Assert.Single(await sp.GetRequiredService<IPackSpecProductRepository>().GetByProductIdAsync(productId)).PackSpecId);
            return 0;
        });
    }

    [Fact]
    public async Task Product_mappings_filtered_with_and_without_deleted_rows()
    {
        using var db = new TestDatabase();
        Guid productId = Id(), otherProductId = Id(), sizeM = Id(), sizeL = Id(), huType = Id();
        // productId has one live and one deleted egg-size mapping, plus one live and one deleted
        // handling-unit mapping. otherProductId has one live egg-size mapping, on size L.
        await db.Add(
            new Product { Id = productId },
            new Product { Id = otherProductId },
            new EggSize { Id = sizeM },
            new EggSize { Id = sizeL },
            new ProductEggSizeMapping { ProductId = productId, EggSizeId = sizeM },
            new ProductEggSizeMapping { ProductId = productId, EggSizeId = sizeL, IsDeleted = true },
            new ProductEggSizeMapping { ProductId = otherProductId, EggSizeId = sizeL },
            new ProductHandlingUnitTypeMapping { ProductId = productId, HandlingUnitTypeId = huType },
            new ProductHandlingUnitTypeMapping { ProductId = productId, HandlingUnitTypeId = Id(), IsDeleted = true });

        await db.In(async sp =>
        {
            var eggSizes = sp.GetRequiredService<IProductEggSizeMappingRepository>();
            // The deleted size L mapping is hidden by default, so only size M is found, with
            // EggSize loaded through the include path.
            var mapping = Assert.Single(await eggSizes.GetByProductIdAsync(productId, ["EggSize"]));
            Assert.Equal(sizeM, mapping.EggSize!.Id);
            Assert.Single(await eggSizes.GetAllAsync(new ProductEggSizeMappingFilter { ProductId = productId }));
            // includeDeleted brings back the deleted size L mapping, giving 2 rows for the
            // product.
            Assert.Equal(2, (await eggSizes.GetAllAsync(new ProductEggSizeMappingFilter { ProductId = productId }, includeDeleted: true)).Count);
            // Size L is live only on the other product, so filtering by size gives one row.
            Assert.Single(await eggSizes.GetAllAsync(new ProductEggSizeMappingFilter { EggSizeId = sizeL }));
            // With no filter, the live rows of both products count: 1 + 1 = 2.
            Assert.Equal(2, (await eggSizes.GetAllAsync()).Count);

            var huTypes = sp.GetRequiredService<IProductHandlingUnitTypeMappingRepository>();
            Assert.Single(await huTypes.GetAllAsync(new ProductHandlingUnitTypeMappingFilter { ProductId = productId }));
            // The type filter still narrows to one mapping even with deleted rows included, since
            // the deleted mapping uses another type id.
            Assert.Single(await huTypes.GetAllAsync(new ProductHandlingUnitTypeMappingFilter { HandlingUnitTypeId = huType }, includeDeleted: true));
            // Live plus deleted handling-unit mappings of the product: 1 + 1 = 2.
            Assert.Equal(2, (await huTypes.GetAllAsync(new ProductHandlingUnitTypeMappingFilter { ProductId = productId }, includeDeleted: true)).Count);
            return 0;
        });
    }

    [Fact]
    public async Task Batches_and_unfinished_runs()
    {
        using var db = new TestDatabase();
        Guid open = Id(), finished = Id(), grader = Id(), otherGrader = Id(), runId = Id();
        // One run in progress on grader and one finished run on otherGrader. The open run has two
        // batches, at 06:00 and at 23:00 on the next day.
        await db.Add(
            new ProductionRunStatus { Id = open, Code = "in_progress" },
            new ProductionRunStatus { Id = finished, Code = "finished" },
            new EggGrader { Id = grader },
            new EggGrader { Id = otherGrader },
            new ProductionRun { Id = runId, EggGraderId = grader, ProductionRunStatusId = open },
            new ProductionRun { EggGraderId = otherGrader, ProductionRunStatusId = finished },
            new ProductionBatch { ProductionRunId = runId, ProductionDate = new DateTime(2025, 5, 1, 6, 0, 0) },
            new ProductionBatch { ProductionRunId = runId, ProductionDate = new DateTime(2025, 5, 2, 23, 0, 0) });

        await db.In(async sp =>
        {
            var batches = sp.GetRequiredService<IProductionBatchRepository>();
            Assert.Equal(2, (await batches.GetByProductionRunIdAsync(runId)).Count);
            // The filter date has no time part, yet it matches the 23:00 batch of that day and not
            // the batch of the day before.
            var onDate = await batches.GetAllAsync(new ProductionBatchFilter { ProductionDate = new DateTime(2025, 5, 2) });
            Assert.Equal(23, Assert.Single(onDate).ProductionDate.Hour);

            var runs = sp.GetRequiredService<IProductionRunService>();
            // Only the in-progress run counts as unfinished.
            Assert.Equal(runId, Assert.Single(await runs.GetUnfinishedAsync()).Id);
            Assert.Equal(runId, (await runs.FindUnfinishedByEggGraderIdAsync(grader))!.Id);
            // otherGrader's only run is finished, so there is nothing to find and the result is
            // null.
            Assert.Null(await runs.FindUnfinishedByEggGraderIdAsync(otherGrader));
            return 0;
        });
    }

    [Fact]
    public async Task Entity_services_save_find_and_hide_deleted_rows()
    {
        using var db = new TestDatabase();
        // SaveAndFind saves twice per entity, once to create and once to soft-delete, so the five
        // entity types raise ten events.
        await db.In(async sp =>
        {
            await SaveAndFind(sp.GetRequiredService<IProductPackagingService>(), new ProductPackaging { GTIN = "5601234567890" });
            await SaveAndFind(sp.GetRequiredService<IProductPackagingTypeService>(), new ProductPackagingType());
            await SaveAndFind(sp.GetRequiredService<IProductionRunStatusService>(), new ProductionRunStatus { Code = "open" });
            await SaveAndFind(sp.GetRequiredService<IProductionRunSupplyStatusService>(), new ProductionRunSupplyStatus { Code = "active" });
            await SaveAndFind(sp.GetRequiredService<IProductionStateService>(), new ProductionState());
            // The store is cast to its concrete type to read the events it collected.
            var events = ((EntityEventStore)sp.GetRequiredService<IEntityEventStore>()).Events;
            Assert.Equal(10, events.Count);
            // Events follow call order: the first save creates and the second updates.
            Assert.IsType<EntityCreatedEvent<ProductPackaging>>(events[0]);
            Assert.IsType<EntityUpdatedEvent<ProductPackaging>>(events[1]);
            return 0;
        });
        // Saving and finding in separate In calls checks the row is read back through a second
        // call.
        var saved = await db.In(sp => sp.GetRequiredService<IProductPackagingService>().SaveAsync(new ProductPackaging { GTIN = "1" }));
        var found = await db.In(sp => sp.GetRequiredService<IProductPackagingService>().FindByIdAsync(saved.Id!.Value));
        Assert.Equal("1", found!.GTIN);
    }

    /// <summary>
    /// Saves an entity, checks it can be found, then sets IsDeleted and saves again. A soft-deleted
    /// row must no longer be found by id.
    /// </summary>
    private static async Task SaveAndFind<T>(IBaseEntityService<T> service, T entity) where T : BaseEntity
    {
        // The entity has no id before saving, and the returned entity carries the id assigned by
        // the save.
        var saved = await service.SaveAsync(entity);
        Assert.NotNull(await service.FindByIdAsync(saved.Id!.Value));
        saved.IsDeleted = true;
        await service.SaveAsync(saved);
        Assert.Null(await service.FindByIdAsync(saved.Id!.Value));
    }
}
