// Shared.DB as a back end uses it: one AppDbContext per scope, everything registered through AddSharedDB.
// Usage: dotnet run --project example -- <database file> <GTIN> [units]
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Shared.Common.Util;
using Shared.Data.DbContexts;
using Shared.Data.Entities;
using Shared.Data.Enums;
using Shared.DB;
using Shared.Interfaces;

// Opens the SQLite database at the given path and creates its schema if needed. It reuses the
// first egg grader found, or seeds the rows for a new run when there is none. It then asks the
// production run service to add one unit of the GTIN per requested unit, with each call in its own
// scope. Finally it loads the unfinished run and its first batch's document and prints the
// document lines, their lot allocations and each run product's quantities. The exit codes are 2
// for bad arguments, 1 for a failed increment and 0 for success.
if (args.Length < 2)
{
    Console.Error.WriteLine("usage: Backend.Example <database file> <GTIN> [units]");
    return 2;
}

// Units defaults to 1, and int.Parse throws on a non-numeric third argument before any database
// work. A count of zero or less skips the increment loop entirely.
var units = args.Length > 2 ? int.Parse(args[2]) : 1;
// With await using, the provider, and every scoped context it handed out, is disposed when the
// program returns.
await using var provider = new ServiceCollection()
    .AddDbContext<AppDbContext>(options => options.UseSqlite($"Data Source={args[0]}"))
    .AddSharedDB()
    .BuildServiceProvider();

Guid eggGraderId;
using (var scope = provider.CreateScope())
{
    var db = scope.ServiceProvider.GetRequiredService<AppDbContext>();
    // EnsureCreated builds the schema only when the database does not exist yet, and it leaves an
    // existing one untouched.
    db.Database.EnsureCreated();
    eggGraderId = (await db.EggGraders.FirstOrDefaultAsync())?.Id ?? await AddRunAsync(scope.ServiceProvider);
}

try
{
    for (var i = 0; i < units; i++)
    {
        // A new scope per unit gives every increment a fresh AppDbContext, so no tracked entities
        // carry over from one call to the next.
        using var scope = provider.CreateScope();
        await scope.ServiceProvider.GetRequiredService<IProductionRunService>()
            .IncrementProductionRunProductQuantityByEggGraderIdAsync(eggGraderId, args[1], false);
    }
}
catch (Exception e)
{
    // The first failing unit ends the loop. Only the exception's type name and message are
    // printed.
    Console.Error.WriteLine($"{e.GetType().Name}: {e.Message}");
    return 1;
}

using (var scope = provider.CreateScope())
{
    var runs = scope.ServiceProvider.GetRequiredService<IProductionRunService>();
    // The null-forgiving operator assumes an unfinished run exists for this grader.
    // ProductionRunUtil.Includes is passed so the batches and products read below are loaded.
    var run = (await runs.FindUnfinishedByEggGraderIdAsync(eggGraderId, ProductionRunUtil.Includes))!;
    // Only the first batch is reported, and a freshly seeded run has exactly one.
    var batch = run.ProductionBatches![0];
    var document = (await scope.ServiceProvider.GetRequiredService<IDocumentService>()
        .FindByIdAsync(batch.ProductionBatchDocumentId!.Value, DocumentUtil.DocumentLPIncludes))!;

    Console.WriteLine($"Documento do lote {batch.BatchCode}: produzido {document.QuantityProduced} de {document.QuantityPlanned}");
    // Lines are sorted by type, so the printed order does not depend on the order the query
    // returns them in.
    foreach (var line in document.DocumentLines!.OrderBy(l => l.DocumentLineType))
    {
        Console.WriteLine($"  {line.DocumentLineType} {line.ProductId}: {line.Quantity}");
        foreach (var allocation in line.DocumentLineAllocations!)
        {
            // An allocation without a lot prints "-".
            Console.WriteLine($"    lote {allocation.Lot?.Code ?? "-"}: {allocation.Quantity}");
        }
    }

    foreach (var product in run.ProductionRunProducts!)
    {
        Console.WriteLine($"Produto {product.ProductPackaging!.GTIN}: quantidade {product.Quantity}, reportada {product.ReportedQuantity}");
    }
}

return 0;

// The few rows a run needs: an egg grader, a product with two egg sizes, its BOM and packaging, an accumulator supply
// and a batch with its document; the run itself is saved through IProductionRunService.
static async Task<Guid> AddRunAsync(IServiceProvider services)
{
    var db = services.GetRequiredService<AppDbContext>();
    // Both packing material products share this one ProductType instance, so a single type row is
    // saved for them.
    var packingMaterial = new ProductType { Code = "packingmaterial" };
    var system = new EggProductionSystem();
    var grader = new EggGrader { NumTracks = 2, NumLanes = 8 };
    var status = new ProductionRunStatus { Code = "in_progress" };
    var supplyStatus = new ProductionRunSupplyStatus { Code = "active" };
    var packingCentre = new Location();
    var pavillion = new Location { EggProducerCode = "0PT1234" };
    var product = new Product { UOMId = UOM.BaseUnitId, ProductEggSizeMappings = [new() { EggSize = new() }, new() { EggSize = new() }] };
    var bom = new BOM { FreshEggQuantity = 6, Lines = [new() { Product = new() { ProductType = packingMaterial, UOMId = UOM.BaseUnitId }, ProductQuantity = 1 }] };
    var packaging = new ProductPackaging
    {
        GTIN = "5601234567890",
        Quantity = 1,
        ProductPackagingLines = [new() { Product = new() { ProductType = packingMaterial, UOMId = UOM.BaseUnitId }, Quantity = 1 }]
    };
    var document = new Document { Date = DateTime.Today, Series = new(), QuantityPlanned = 100, OriginLocation = packingCentre };
    // Entities reachable only through navigations are added along with these roots. These include
    // the egg sizes, the BOM line products, the series, the origin location and the raw egg
    // product's system.
    db.AddRange(grader, status, supplyStatus, pavillion, product, bom, packaging, document, new Product
    {
        ProductTypeId = ProductType.RawEggId, ActivityStatusId = ActivityStatus.ActiveId, EggGradeId = EggGrade.AId, EggProductionSystem = system
    });
    // Saving here fixes the Ids that the batch and run below refer to by key.
    await db.SaveChangesAsync();

    // ProductionBatchDocumentId is the link the report later follows to reach the document.
    var batch = new ProductionBatch
    {
        ProductionDate = DateTime.Today, LotSequenceNumber = 1, BatchCode = $"L{DateTime.Today:yyMMdd}1", TradeLotCode = $"T{DateTime.Today:yyMMdd}",
        PackingCenterLocationId = packingCentre.Id, EggProductionSystemId = system.Id, ProductionBatchDocumentId = document.Id,
        EggProducerCode = pavillion.EggProducerCode, LayDate = DateTime.Today
    };
    // The run's product batch entry points to the same batch instance listed in ProductionBatches,
    // so both refer to one batch row.
    await services.GetRequiredService<IProductionRunService>().SaveAsync(new ProductionRun
    {
        EggGraderId = grader.Id,
        ProductionRunStatusId = status.Id,
        OriginLocationId = packingCentre.Id,
        ProductionBatches = [batch],
        ProductionRunProducts =
        [
            new() { ProductId = product.Id, BOMId = bom.Id, ProductPackagingId = packaging.Id, Lanes = [1, 2],
                ProductionRunProductBatches = [new() { ProductionBatch = batch }] }
        ],
        ProductionRunSupplies =
        [
            new() { Zones = ["1"], InfeedTypeCode = InfeedTypeCode.Accumulator, PavillionId = pavillion.Id,
                EggProductionSystemId = system.Id, ProductionRunSupplyStatusId = supplyStatus.Id }
        ]
    });

    // Id is nullable on the grader, and it is read only after SaveChangesAsync has run.
    return grader.Id!.Value;
}
