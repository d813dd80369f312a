/*
 * EF Core context with one set per entity type. It gives every BaseEntity type a soft-delete query
 * filter and seeds reference rows with fixed ids. Entity types come from the set properties and
 * the navigations they reach. OnModelCreating then filters out rows whose IsDeleted is true and
 * seeds the rows named by the static id fields on UOM, Location, LotType, ProductType,
 * ActivityStatus and EggGrade.
 */
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Shared.Data.Entities;

namespace Shared.Data.DbContexts;

public class AppDbContext(DbContextOptions<AppDbContext> options) : DbContext(options)
{
    /// <summary>
    /// Each property calls Set&lt;T&gt;() on every read; EF still finds these get-only set
    /// properties when it builds the model.
    /// </summary>
    public DbSet<ActivityStatus> ActivityStatuses => Set<ActivityStatus>();
    public DbSet<BOM> BOMs => Set<BOM>();
    public DbSet<BOMLine> BOMLines => Set<BOMLine>();
    public DbSet<Document> Documents => Set<Document>();
    public DbSet<DocumentLine> DocumentLines => Set<DocumentLine>();
    public DbSet<DocumentLineAllocation> DocumentLineAllocations => Set<DocumentLineAllocation>();
    public DbSet<EggGrade> EggGrades => Set<EggGrade>();
    public DbSet<EggGrader> EggGraders => Set<EggGrader>();
    public DbSet<EggProductionSystem> EggProductionSystems => Set<EggProductionSystem>();
    public DbSet<EggSize> EggSizes => Set<EggSize>();
    public DbSet<HandlingUnit> HandlingUnits => Set<HandlingUnit>();
    public DbSet<Location> Locations => Set<Location>();
    public DbSet<Lot> Lots => Set<Lot>();
    public DbSet<LotType> LotTypes => Set<LotType>();
    public DbSet<PackSpec> PackSpecs => Set<PackSpec>();
    public DbSet<PackSpecLevel> PackSpecLevels => Set<PackSpecLevel>();
    public DbSet<PackSpecMaterial> PackSpecMaterials => Set<PackSpecMaterial>();
    public DbSet<PackSpecOperationType> PackSpecOperationTypes => Set<PackSpecOperationType>();
    public DbSet<PackSpecProduct> PackSpecProducts => Set<PackSpecProduct>();
    public DbSet<Product> Products => Set<Product>();
    public DbSet<ProductEggSizeMapping> ProductEggSizeMappings => Set<ProductEggSizeMapping>();
    public DbSet<ProductHandlingUnitTypeMapping> ProductHandlingUnitTypeMappings => Set<ProductHandlingUnitTypeMapping>();
    public DbSet<ProductionBatch> ProductionBatches => Set<ProductionBatch>();
    public DbSet<ProductionRun> ProductionRuns => Set<ProductionRun>();
    public DbSet<ProductionRunProduct> ProductionRunProducts => Set<ProductionRunProduct>();
    public DbSet<ProductionRunProductBatch> ProductionRunProductBatches => Set<ProductionRunProductBatch>();
    public DbSet<ProductionRunStatus> ProductionRunStatuses => Set<ProductionRunStatus>();
    public DbSet<ProductionRunSupply> ProductionRunSupplies => Set<ProductionRunSupply>();
    public DbSet<ProductionRunSupplyBatch> ProductionRunSupplyBatches => Set<ProductionRunSupplyBatch>();
    public DbSet<ProductionRunSupplyStatus> ProductionRunSupplyStatuses => Set<ProductionRunSupplyStatus>();
    public DbSet<ProductionState> ProductionStates => Set<ProductionState>();
    public DbSet<ProductPackaging> ProductPackagings => Set<ProductPackaging>();
    public DbSet<ProductPackagingLine> ProductPackagingLines => Set<ProductPackagingLine>();
    public DbSet<ProductPackagingType> ProductPackagingTypes => Set<ProductPackagingType>();
    public DbSet<ProductType> ProductTypes => Set<ProductType>();
    public DbSet<Series> Series => Set<Series>();
    public DbSet<StockLevel> StockLevels => Set<StockLevel>();
    public DbSet<StockTrackingType> StockTrackingTypes => Set<StockTrackingType>();
    public DbSet<Supplier> Suppliers => Set<Supplier>();
    public DbSet<TradeLot> TradeLots => Set<TradeLot>();
    public DbSet<UOM> UOMs => Set<UOM>();

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        base.OnModelCreating(modelBuilder);

        // Covers every model type that is BaseEntity or derives from it; types outside that
        // hierarchy get no filter.
        foreach (var entityType in modelBuilder.Model.GetEntityTypes().Where(t => typeof(BaseEntity).IsAssignableFrom(t.ClrType)))
        {
            // The lambda entity => !entity.IsDeleted is built by hand because the CLR type is only
            // known at run time. EF then leaves soft-deleted rows out of each query on that type
            // unless the filters are ignored.
            var entity = Expression.Parameter(entityType.ClrType, "entity");
            var notDeleted = Expression.Not(Expression.Property(entity, nameof(BaseEntity.IsDeleted)));
            // A later HasQueryFilter call on the same type would replace this filter rather than
            // add to it.
            modelBuilder.Entity(entityType.ClrType).HasQueryFilter(Expression.Lambda(notDeleted, entity));
        }

        // Seed rows carry only their fixed ids (plus a Code for the raw-egg product type), with
        // IsDeleted false so the filter keeps them visible. Migrations insert them, so the static
        // id fields point at existing rows.
        modelBuilder.Entity<UOM>().HasData(new UOM { Id = UOM.BaseUnitId });
        modelBuilder.Entity<Location>().HasData(new Location { Id = Location.ProductionId });
        modelBuilder.Entity<LotType>().HasData(new LotType { Id = LotType.FinishedProductId }, new LotType { Id = LotType.RawEggId });
        modelBuilder.Entity<ProductType>().HasData(new ProductType { Id = ProductType.RawEggId, Code = "rawegg" });
        modelBuilder.Entity<ActivityStatus>().HasData(new ActivityStatus { Id = ActivityStatus.ActiveId });
        modelBuilder.Entity<EggGrade>().HasData(new EggGrade { Id = EggGrade.AId });
    }
}
