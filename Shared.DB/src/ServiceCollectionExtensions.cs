/*
 * Registers the shared repositories and services with the dependency-injection container, each
 * bound from its interface to an EF Core-backed class. All lifetimes are scoped, so within one
 * scope each repository and service is created once and they share the scope's AppDbContext and
 * entity event store. Resolution is lazy, so the order of these calls does not matter. Calling the
 * method twice adds duplicate descriptors, and the last one wins when a single instance is
 * resolved.
 */
using Microsoft.Extensions.DependencyInjection;
using Shared.Common.Services;
using Shared.DB.Interfaces;
using Shared.DB.Repositories;
using Shared.DB.Services;
using Shared.Events;
using Shared.Events.Interfaces;
using Shared.Interfaces;

namespace Shared.DB;

public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Regista os repositórios e serviços sobre o AppDbContext que quem chama regista (scoped, um por unidade de trabalho).
    /// </summary>
    public static IServiceCollection AddSharedDB(this IServiceCollection services)
    {
        // Each entity has its own interface, so a consumer asking for IBaseEntityRepository<T>
        // directly finds no registration here.
        services.AddScoped<IDocumentRepository, DBDocumentRepository>();
        services.AddScoped<IDocumentLineRepository, DBDocumentLineRepository>();
        services.AddScoped<IDocumentLineAllocationRepository, DBDocumentLineAllocationRepository>();
        services.AddScoped<ILocationRepository, DBLocationRepository>();
        services.AddScoped<ILotRepository, DBLotRepository>();
        services.AddScoped<ILotTypeRepository, DBLotTypeRepository>();
        services.AddScoped<IPackSpecRepository, DBPackSpecRepository>();
        services.AddScoped<IPackSpecLevelRepository, DBPackSpecLevelRepository>();
        services.AddScoped<IPackSpecMaterialRepository, DBPackSpecMaterialRepository>();
        services.AddScoped<IPackSpecOperationTypeRepository, DBPackSpecOperationTypeRepository>();
        services.AddScoped<IPackSpecProductRepository, DBPackSpecProductRepository>();
        services.AddScoped<IProductRepository, DBProductRepository>();
        services.AddScoped<IProductEggSizeMappingRepository, DBProductEggSizeMappingRepository>();
        services.AddScoped<IProductHandlingUnitTypeMappingRepository, DBProductHandlingUnitTypeMappingRepository>();
        services.AddScoped<IProductPackagingRepository, DBProductPackagingRepository>();
        services.AddScoped<IProductPackagingTypeRepository, DBProductPackagingTypeRepository>();
        services.AddScoped<IProductionBatchRepository, DBProductionBatchRepository>();
        services.AddScoped<IProductionRunRepository, DBProductionRunRepository>();
        services.AddScoped<IProductionRunProductRepository, DBProductionRunProductRepository>();
        services.AddScoped<IProductionRunProductBatchRepository, DBProductionRunProductBatchRepository>();
        services.AddScoped<IProductionRunStatusRepository, DBProductionRunStatusRepository>();
        services.AddScoped<IProductionRunSupplyRepository, DBProductionRunSupplyRepository>();
        services.AddScoped<IProductionRunSupplyBatchRepository, DBProductionRunSupplyBatchRepository>();
        services.AddScoped<IProductionRunSupplyStatusRepository, DBProductionRunSupplyStatusRepository>();
        services.AddScoped<IProductionStateRepository, DBProductionStateRepository>();
        services.AddScoped<ITradeLotRepository, DBTradeLotRepository>();
        services.AddScoped<IUOMRepository, DBUOMRepository>();

        // Service classes are bound the same way; the base service takes the AppDbContext, a
        // repository and the IEntityEventStore, all resolved from the current scope.
        services.AddScoped<IDocumentService, DBDocumentService>();
        services.AddScoped<ILocationService, DBLocationService>();
        services.AddScoped<ILotService, DBLotService>();
        services.AddScoped<ILotTypeService, DBLotTypeService>();
        services.AddScoped<IProductService, DBProductService>();
        services.AddScoped<IProductPackagingService, DBProductPackagingService>();
        services.AddScoped<IProductPackagingTypeService, DBProductPackagingTypeService>();
        services.AddScoped<IProductionRunService, DBProductionRunService>();
        services.AddScoped<IProductionRunStatusService, DBProductionRunStatusService>();
        services.AddScoped<IProductionRunSupplyStatusService, DBProductionRunSupplyStatusService>();
        services.AddScoped<IProductionStateService, DBProductionStateService>();
        services.AddScoped<ITradeLotService, DBTradeLotService>();
        services.AddScoped<IUOMService, DBUOMService>();

        // Registered by its concrete type only, so consumers must depend on the class itself
        // rather than an interface.
        services.AddScoped<ProductionReplenishmentService>();
        // One event store per scope, so events raised by the services in a scope reach the same
        // instance.
        services.AddScoped<IEntityEventStore, EntityEventStore>();

        // Returns the same collection so registration calls can be chained.
        return services;
    }
}
