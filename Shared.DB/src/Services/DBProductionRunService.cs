/*
 * Persists production runs with their batches, products, supplies and the batch links under them,
 * and records one produced unit at a time against the unfinished run of an egg grader. SaveAsync
 * validates the run and hands it to _saveAsync. _saveAsync writes the run row alone, then each
 * Sync method deletes, adds and updates child rows against what the database holds, all inside one
 * transaction. The Actions methods share one static semaphore, so only one of them runs at a time
 * in the process; each reloads the run, changes a flag or counter and commits its own transaction.
 * IncrementProductionRunProductQuantityByEggGraderIdAsync drives the helpers: it picks the product
 * by packaging GTIN, then books the finished unit and its egg and packing material inputs as
 * allocations on the batch document before saving the document and the counters.
 */
using Data.Context.Extensions;
using Microsoft.EntityFrameworkCore;
using Shared.Common;
using Shared.Common.Models;
using Shared.Common.Services;
using Shared.Common.Util;
using Shared.Common.Validators;
using Shared.Data;
using Shared.Data.DbContexts;
using Shared.Data.Entities;
using Shared.Data.Enums;
using Shared.Data.Exceptions;
using Shared.Data.Filters;
using Shared.Data.Models;
using Shared.DB.Interfaces;
using Shared.DB.Services;
using Shared.Events;
using Shared.Events.Interfaces;
using Shared.Interfaces;
using Shared.Util;

namespace Shared.DB.Services
{
    /// <summary>
    /// Built on DBBaseEntityService with the run repository, which supplies the _dbContext,
    /// _entityEventStore and FindByIdAsync used below.
    /// </summary>
    public class DBProductionRunService : DBBaseEntityService<ProductionRun>, IProductionRunService
    {
        /// <summary>
        /// Static, so this single slot is shared by every instance of the service in the process
        /// rather than by one request. Every Actions method waits on it before opening its
        /// transaction and releases it in a finally block, so an exception never leaves it held and
        /// the next waiter can proceed.
        /// </summary>
        private static readonly SemaphoreSlim _incrementGate = new(1, 1);
        
        private readonly IDocumentService _documentService;
        private readonly ILocationService _locationService;
        private readonly ILotService _lotService;
        private readonly ILotTypeService _lotTypeService;
        private readonly IProductService _productService;
        private readonly IProductionBatchRepository _productionBatchRepository;
        private readonly ProductionReplenishmentService _productionReplenishmentService;
        private readonly IProductionRunRepository _productionRunRepository;
        private readonly IProductionRunProductRepository _productionRunProductRepository;
        private readonly IProductionRunProductBatchRepository _productionRunProductBatchRepository;
        private readonly IProductionRunSupplyRepository _productionRunSupplyRepository;
        private readonly IProductionRunSupplyBatchRepository _productionRunSupplyBatchRepository;
        private readonly ITradeLotService _tradeLotService;
        private readonly IUOMService _uomService;

        /// <summary>
        /// Created once per service instance and used only by SaveAsync, which turns a failed
        /// result into an exception carrying the validator's Reason before anything is written.
        /// </summary>
        private readonly ProductionRunValidator _productionRunValidator = new();

        /// <summary>
        /// All collaborators are injected. The run repository goes both to the base class and into
        /// _productionRunRepository for the run-specific queries and writes.
        /// </summary>
        public DBProductionRunService(
            AppDbContext dbContext,
            IDocumentService documentService,
            ILocationService locationService,
            ILotService lotService,
            ILotTypeService lotTypeService,
            IProductService productService,
            IProductionBatchRepository productionBatchRepository,
            ProductionReplenishmentService productionReplenishmentService,
            IProductionRunRepository productionRunRepository,
            IProductionRunProductRepository productionRunProductRepository,
            IProductionRunProductBatchRepository productionRunProductBatchRepository,
            IProductionRunSupplyRepository productionRunSupplyRepository,
            IProductionRunSupplyBatchRepository productionRunSupplyBatchRepository,
            ITradeLotService tradeLotService,
            IUOMService uomService,
            IEntityEventStore entityEventStore) : base(dbContext, productionRunRepository, entityEventStore)
        {
            _documentService = documentService;
            _locationService = locationService;
            _lotService = lotService;
            _lotTypeService = lotTypeService;
            _productService = productService;
            _productionBatchRepository = productionBatchRepository;
            _productionReplenishmentService = productionReplenishmentService;
            _productionRunRepository = productionRunRepository;
            _productionRunProductRepository = productionRunProductRepository;
            _productionRunProductBatchRepository = productionRunProductBatchRepository;
            _productionRunSupplyRepository = productionRunSupplyRepository;
            _productionRunSupplyBatchRepository = productionRunSupplyBatchRepository;
            _tradeLotService = tradeLotService;
            _uomService = uomService;
        }

        /// <summary>
        /// Passes straight to the repository; the result is nullable, and
        /// GetUnfinishedProductionRunAsync further down is the variant that turns a null into
        /// ProductionRunNotFoundException.
        /// </summary>
        public async Task<ProductionRun?> FindUnfinishedByEggGraderIdAsync(Guid eggGraderId, string[]? includes = null)
            => await _productionRunRepository.FindUnfinishedByEggGraderIdAsync(eggGraderId, includes);

        /// <summary>
        /// Includes are forwarded unchanged, so a null array reaches the repository as null.
        /// </summary>
        public async Task<List<ProductionRun>> GetUnfinishedAsync(string[]? includes = null)
            => await _productionRunRepository.GetUnfinishedAsync(includes);

        #region CRUD

        /// <summary>
        /// Validation happens before the transaction is opened, so a rejected run causes no write
        /// at all. The created or updated event is raised only after _saveAsync has committed, so
        /// an exception while raising it leaves the save in place.
        /// </summary>
        public override async Task<ProductionRun> SaveAsync(ProductionRun productionRun)
        {
            var validationResult = _productionRunValidator.Validate(productionRun);
            if(!validationResult.IsValid){
                throw new Exception("Ciclo produção inválido: " + validationResult.Reason);
            } 

            // Decided from the run as the caller sent it, before _saveAsync replaces the local
            // reference with the saved entity, so the event type reflects whether the caller asked
            // for a create or an update.
            var isNew = !productionRun.Id.HasValue;
            var result = await _saveAsync(productionRun);

            if(isNew){
                await _entityEventStore.Raise(new EntityCreatedEvent<ProductionRun>(result));
            }else{
                await _entityEventStore.Raise(new EntityUpdatedEvent<ProductionRun>(result));
            }

            return result;
        }

        /// <summary>
        /// Writes the run and its three child collections as one unit: on any exception the
        /// transaction is rolled back and the exception rethrown to SaveAsync, which then raises no
        /// event.
        /// </summary>
        private async Task<ProductionRun> _saveAsync(ProductionRun productionRun)
        {
            // Each loaded reference is reduced to its foreign key and then cleared, so the run row
            // is written with scalar ids and the referenced object is not sent along with it. A
            // caller may set either the object or the id; when the object is null the id already
            // on the run is kept.
            if (productionRun.OriginLocation != null)
            {
                productionRun.OriginLocationId = productionRun.OriginLocation.Id;
                productionRun.OriginLocation = null;
            }

            if (productionRun.DestinationLocation != null)
            {
                productionRun.DestinationLocationId = productionRun.DestinationLocation.Id;
                productionRun.DestinationLocation = null;
            }

            if (productionRun.EggGrader != null)
            {
                productionRun.EggGraderId = productionRun.EggGrader.Id;
                productionRun.EggGrader = null;
            }

            if (productionRun.ProductionRunStatus != null)
            {
                productionRun.ProductionRunStatusId = productionRun.ProductionRunStatus.Id;
                productionRun.ProductionRunStatus = null;
            }

            if (productionRun.PackingCenterLocation != null)
            {
                productionRun.PackingCenterLocationId = productionRun.PackingCenterLocation.Id;
                productionRun.PackingCenterLocation = null;
            }

            // Opened after the reference clean-up, which only touches the in-memory object, so
            // that the run write and every child sync below share this one transaction.
            await using var transaction = await _dbContext.Database.BeginTransactionAsync();

            try
            {
                // A null collection becomes an empty list, and the Sync methods read an empty list
                // as keeping no children: every existing row of that kind for this run is deleted.
                var productionBatches = productionRun.ProductionBatches == null ? [] : productionRun.ProductionBatches;
                var productionRunProducts = productionRun.ProductionRunProducts == null ? [] : productionRun.ProductionRunProducts;
                var productionRunSupplies = productionRun.ProductionRunSupplies == null ? [] : productionRun.ProductionRunSupplies;

                // Children are taken off before the run is written so the add or update stores the
                // run row alone; the Sync calls write them afterwards under their own rules.
                productionRun.ProductionBatches = null;
                productionRun.ProductionRunProducts = null;
                productionRun.ProductionRunSupplies = null;

                // No Id means insert, otherwise update. The returned entity replaces the local one
                // because the Sync calls read its Id with Id!.Value, which throws if the save left
                // it empty.
                if (!productionRun.Id.HasValue)
                {
                    productionRun = await _productionRunRepository.AddAsync(productionRun);
                }
                else
                {
                    productionRun = await _productionRunRepository.UpdateAsync(productionRun);
                }

                // Batches are written first; the product and supply batch links written afterwards
                // take their ProductionBatchId from a ProductionBatch reference.
                await SyncProductionBatches(productionRun, productionBatches);
                await SyncProductionRunProducts(productionRun, productionRunProducts);
                await SyncProductionRunSupplies(productionRun, productionRunSupplies);

                // Reached only when all three syncs finished without throwing; the catch below
                // undoes everything otherwise.
                await transaction.CommitAsync();

                return productionRun;
            }
            catch
            {
                await transaction.RollbackAsync();
                throw;
            }
        }

        /// <summary>
        /// Reconciles the run's batches with the database. Records without Id are added, records
        /// with Id are updated, and current rows whose Id is not among the sent ones are deleted.
        /// Example: the database holds A, B and C and the caller sends A plus a new D; B and C are
        /// deleted, D is added and A is updated.
        /// </summary>
        private async Task SyncProductionBatches(ProductionRun productionRun, List<ProductionBatch> productionBatches)
        {
            var currentProductionBatches = await _productionBatchRepository.GetByProductionRunIdAsync(productionRun.Id!.Value);

            var recordsToAdd = productionBatches.Where(ps => !ps.Id.HasValue).ToList();
            var recordsToUpdate = productionBatches.Where(ps => ps.Id.HasValue).ToList();
            // Deletion compares Ids only. A sent record whose Id matches no current row is not
            // deleted but goes through the update path; an empty sent list deletes every current
            // batch.
            var recordsToDelete = currentProductionBatches.ExceptBy(recordsToUpdate.Select(ps => ps.Id), cps => cps.Id);

            // Deletes run before adds and updates, while the current list still reflects the
            // database as loaded.
            foreach (var record in recordsToDelete)
            {
                await _productionBatchRepository.DeleteAsync(record);
            }

            foreach (var record in recordsToAdd)
            {
                // The parent Id is written on every record, overwriting whatever ProductionRunId
                // the caller supplied, so each sent batch ends up under this run.
                record.ProductionRunId = productionRun.Id;
                await SaveProductionBatchAsync(record);
            }

            foreach (var record in recordsToUpdate)
            {
                record.ProductionRunId = productionRun.Id;
                await SaveProductionBatchAsync(record);
            }
        }

        /// <summary>
        /// Public, so it can also be called outside a run save; the caller then owns setting
        /// ProductionRunId, because this method clears the ProductionRun reference without copying
        /// an Id from it. The other references are reduced to their foreign keys, as in _saveAsync.
        /// </summary>
        public async Task SaveProductionBatchAsync(ProductionBatch productionBatch)
        {
            productionBatch.ProductionRun = null;

            if (productionBatch.Series != null)
            {
                productionBatch.SeriesId = productionBatch.Series.Id;
                productionBatch.Series = null;
            }

            if (productionBatch.PackingCenterLocation != null)
            {
                productionBatch.PackingCenterLocationId = productionBatch.PackingCenterLocation.Id;
                productionBatch.PackingCenterLocation = null;
            }

            if (productionBatch.EggProductionSystem != null)
            {
                productionBatch.EggProductionSystemId = productionBatch.EggProductionSystem.Id;
                productionBatch.EggProductionSystem = null;
            }

            if (productionBatch.ProductionBatchDocument != null)
            {
                productionBatch.ProductionBatchDocumentId = productionBatch.ProductionBatchDocument.Id;
                productionBatch.ProductionBatchDocument = null;
            }

            // Insert or update is chosen only by whether the batch already has an Id.
            if (!productionBatch.Id.HasValue)
            {
                await _productionBatchRepository.AddAsync(productionBatch);
            }
            else
            {
                await _productionBatchRepository.UpdateAsync(productionBatch);
            }
        }

        /// <summary>
        /// Same reconcile rule as SyncProductionBatches, applied to the run's products: unsent Ids
        /// are deleted, records without Id are added, and the rest are updated, each pointed at
        /// this run. Every add or update also reconciles that product's own batch links.
        /// </summary>
        private async Task SyncProductionRunProducts(ProductionRun productionRun, List<ProductionRunProduct> productionRunProducts)
        {
            var currentProductionRunProducts = await _productionRunProductRepository.GetByProductionRunIdAsync(productionRun.Id!.Value);

            var recordsToAdd = productionRunProducts.Where(ps => !ps.Id.HasValue).ToList();
            var recordsToUpdate = productionRunProducts.Where(ps => ps.Id.HasValue).ToList();
            var recordsToDelete = currentProductionRunProducts.ExceptBy(recordsToUpdate.Select(ps => ps.Id), cps => cps.Id);

            foreach (var record in recordsToDelete)
            {
                await _productionRunProductRepository.DeleteAsync(record);
            }

            foreach (var record in recordsToAdd)
            {
                record.ProductionRunId = productionRun.Id;
                await SaveProductionRunProductAsync(record);
            }

            foreach (var record in recordsToUpdate)
            {
                record.ProductionRunId = productionRun.Id;
                await SaveProductionRunProductAsync(record);
            }
        }

        /// <summary>
        /// References are reduced to their foreign keys and cleared, so the product row is written
        /// with ids only; a null reference keeps whatever id is already set.
        /// </summary>
        public async Task SaveProductionRunProductAsync(ProductionRunProduct productionRunProduct)
        {
            if (productionRunProduct.ProductionOrderDocument != null)
            {
                productionRunProduct.ProductionOrderDocumentId = productionRunProduct.ProductionOrderDocument.Id;
                productionRunProduct.ProductionOrderDocument = null;
            }

            if (productionRunProduct.Product != null)
            {
                productionRunProduct.ProductId = productionRunProduct.Product.Id;
                productionRunProduct.Product = null;
            }

            if (productionRunProduct.BOM != null)
            {
                productionRunProduct.BOMId = productionRunProduct.BOM.Id;
                productionRunProduct.BOM = null;
            }

            if (productionRunProduct.ProductPackaging != null)
            {
                productionRunProduct.ProductPackagingId = productionRunProduct.ProductPackaging.Id;
                productionRunProduct.ProductPackaging = null;
            }

            if (productionRunProduct.ProductionState != null)
            {
                productionRunProduct.ProductionStateId = productionRunProduct.ProductionState.Id;
                productionRunProduct.ProductionState = null;
            }

            // Batch links are taken off before the product row is written and reconciled
            // afterwards against the product's Id; a null collection means every existing link of
            // this product is deleted.
            var productionRunProductBatches = productionRunProduct.ProductionRunProductBatches == null ? [] : productionRunProduct.ProductionRunProductBatches;
            productionRunProduct.ProductionRunProductBatches = null;

            if (!productionRunProduct.Id.HasValue)
            {
                await _productionRunProductRepository.AddAsync(productionRunProduct);
            }
            else
            {
                await _productionRunProductRepository.UpdateAsync(productionRunProduct);
            }
            
            // The value returned by AddAsync is not used, so the sync depends on the add leaving
            // the generated Id on productionRunProduct itself; it dereferences Id!.Value and
            // throws if the Id is still empty.
            await SyncProductionRunProductBatchesAsync(productionRunProduct, productionRunProductBatches);
        }

        /// <summary>
        /// Reconciles one product's batch links, keyed by ProductionRunProductId: current links
        /// whose Id was not sent are deleted, links without Id are added, the others updated, and
        /// all of them pointed at this product.
        /// </summary>
        private async Task SyncProductionRunProductBatchesAsync(ProductionRunProduct productionRunProduct, List<ProductionRunProductBatch> productionRunProductBatches)
        {
            var currentProductionRunProductBatches = await _productionRunProductBatchRepository.GetByProductionRunProductIdAsync(productionRunProduct.Id!.Value);

            var recordsToAdd = productionRunProductBatches.Where(ps => !ps.Id.HasValue).ToList();
            var recordsToUpdate = productionRunProductBatches.Where(ps => ps.Id.HasValue).ToList();
            var recordsToDelete = currentProductionRunProductBatches.ExceptBy(recordsToUpdate.Select(ps => ps.Id), cps => cps.Id);

            foreach (var record in recordsToDelete)
            {
                await _productionRunProductBatchRepository.DeleteAsync(record);
            }

            foreach (var record in recordsToAdd)
            {
                record.ProductionRunProductId = productionRunProduct.Id;
                await SaveProductionRunProductBatchAsync(record);
            }

            foreach (var record in recordsToUpdate)
            {
                record.ProductionRunProductId = productionRunProduct.Id;
                await SaveProductionRunProductBatchAsync(record);
            }
        }

        /// <summary>
        /// Clears the parent reference and keeps only ProductionBatchId from the batch reference;
        /// the parent Id must already be set, as the sync above does before calling.
        /// </summary>
        public async Task SaveProductionRunProductBatchAsync(ProductionRunProductBatch productionRunProductBatch)
        {
            productionRunProductBatch.ProductionRunProduct = null;

            if (productionRunProductBatch.ProductionBatch != null)
            {
                productionRunProductBatch.ProductionBatchId = productionRunProductBatch.ProductionBatch.Id;
                productionRunProductBatch.ProductionBatch = null;
            }

            if (!productionRunProductBatch.Id.HasValue)
            {
                await _productionRunProductBatchRepository.AddAsync(productionRunProductBatch);
            }
            else
            {
                await _productionRunProductBatchRepository.UpdateAsync(productionRunProductBatch);
            }
        }

        /// <summary>
        /// Same reconcile rule for the run's supplies; each supply save then reconciles that
        /// supply's batch links.
        /// </summary>
        private async Task SyncProductionRunSupplies(ProductionRun productionRun, List<ProductionRunSupply> productionRunSupplies)
        {
            var currentProductionRunSupplies = await _productionRunSupplyRepository.GetByProductionRunIdAsync(productionRun.Id!.Value);

            var recordsToAdd = productionRunSupplies.Where(ps => !ps.Id.HasValue).ToList();
            var recordsToUpdate = productionRunSupplies.Where(ps => ps.Id.HasValue).ToList();
            var recordsToDelete = currentProductionRunSupplies.ExceptBy(recordsToUpdate.Select(ps => ps.Id), cps => cps.Id);

            foreach (var record in recordsToDelete)
            {
                await _productionRunSupplyRepository.DeleteAsync(record);
            }

            foreach (var record in recordsToAdd)
            {
                record.ProductionRunId = productionRun.Id;
                await SaveProductionRunSupplyAsync(record);
            }

            foreach (var record in recordsToUpdate)
            {
                record.ProductionRunId = productionRun.Id;
                await SaveProductionRunSupplyAsync(record);
            }
        }

        /// <summary>
        /// Five references are reduced to their foreign keys before the write; a null reference
        /// keeps the id already on the supply.
        /// </summary>
        public async Task SaveProductionRunSupplyAsync(ProductionRunSupply productionRunSupply)
        {
            if (productionRunSupply.EggProductionSystem != null)
            {
                productionRunSupply.EggProductionSystemId = productionRunSupply.EggProductionSystem.Id;
                productionRunSupply.EggProductionSystem = null;
            }

            if (productionRunSupply.Pavillion != null)
            {
                productionRunSupply.PavillionId = productionRunSupply.Pavillion.Id;
                productionRunSupply.Pavillion = null;
            }

            if (productionRunSupply.Supplier != null)
            {
                productionRunSupply.SupplierId = productionRunSupply.Supplier.Id;
                productionRunSupply.Supplier = null;
            }

            if (productionRunSupply.Lot != null)
            {
                productionRunSupply.LotId = productionRunSupply.Lot.Id;
                productionRunSupply.Lot = null;
            }

            if (productionRunSupply.ProductionRunSupplyStatus != null)
            {
                productionRunSupply.ProductionRunSupplyStatusId = productionRunSupply.ProductionRunSupplyStatus.Id;
                productionRunSupply.ProductionRunSupplyStatus = null;
            }

            // Supply batch links are held back and reconciled after the supply row exists; a null
            // collection deletes all of this supply's existing links.
            var productionRunSupplyBatches = productionRunSupply.ProductionRunSupplyBatches == null ? [] : productionRunSupply.ProductionRunSupplyBatches;
            productionRunSupply.ProductionRunSupplyBatches = null;

            if (!productionRunSupply.Id.HasValue)
            {
                await _productionRunSupplyRepository.AddAsync(productionRunSupply);
            }
            else
            {
                await _productionRunSupplyRepository.UpdateAsync(productionRunSupply);
            }

            // As with products, the sync reads productionRunSupply.Id!.Value, so the add must have
            // set the Id on this instance.
            await SyncProductionRunSupplyBatchesAsync(productionRunSupply, productionRunSupplyBatches);
        }

        /// <summary>
        /// Reconciles one supply's batch links by ProductionRunSupplyId with the same delete, add
        /// and update split used by the other Sync methods.
        /// </summary>
        private async Task SyncProductionRunSupplyBatchesAsync(ProductionRunSupply productionRunSupply, List<ProductionRunSupplyBatch> productionRunSupplyBatches)
        {
            var currentProductionRunSupplyBatches = await _productionRunSupplyBatchRepository.GetByProductionRunSupplyIdAsync(productionRunSupply.Id!.Value);

            var recordsToAdd = productionRunSupplyBatches.Where(ps => !ps.Id.HasValue).ToList();
            var recordsToUpdate = productionRunSupplyBatches.Where(ps => ps.Id.HasValue).ToList();
            var recordsToDelete = currentProductionRunSupplyBatches.ExceptBy(recordsToUpdate.Select(ps => ps.Id), cps => cps.Id);

            foreach (var record in recordsToDelete)
            {
                await _productionRunSupplyBatchRepository.DeleteAsync(record);
            }

            foreach (var record in recordsToAdd)
            {
                record.ProductionRunSupplyId = productionRunSupply.Id;
                await SaveProductionRunSupplyBatchAsync(record);
            }

            foreach (var record in recordsToUpdate)
            {
                record.ProductionRunSupplyId = productionRunSupply.Id;
                await SaveProductionRunSupplyBatchAsync(record);
            }
        }

        /// <summary>
        /// Clears the parent reference and keeps only ProductionBatchId; ProductionRunSupplyId must
        /// have been set by the caller.
        /// </summary>
        public async Task SaveProductionRunSupplyBatchAsync(ProductionRunSupplyBatch productionRunSupplyBatch)
        {
            productionRunSupplyBatch.ProductionRunSupply = null;

            if (productionRunSupplyBatch.ProductionBatch != null)
            {
                productionRunSupplyBatch.ProductionBatchId = productionRunSupplyBatch.ProductionBatch.Id;
                productionRunSupplyBatch.ProductionBatch = null;
            }

            if (!productionRunSupplyBatch.Id.HasValue)
            {
                await _productionRunSupplyBatchRepository.AddAsync(productionRunSupplyBatch);
            }
            else
            {
                await _productionRunSupplyBatchRepository.UpdateAsync(productionRunSupplyBatch);
            }
        }

        #endregion

        #region Actions

        /// <summary>
        /// Define se o lote-produção indicado aguarda confirmação
        /// </summary>
        /// <exception cref="ProductionRunNotFoundException"></exception>
        public async Task<ProductionRun> SetBatchAwaitingConfirmationAsync(Guid productionRunId, Guid productionBatchId, bool value)
        {
            // This operation must be serialized to prevent concurrent changes
            await _incrementGate.WaitAsync();
            // The transaction lives inside the try, so it is disposed before the finally releases
            // the gate and the next waiting action starts.
            try
            {
                await using var transaction = await _dbContext.Database.BeginTransactionAsync();

                try
                {
                    // The run is reloaded inside the lock rather than taken from the caller, so
                    // the flag is set on current data; the returned run is this reloaded instance.
                    var productionRun = await FindByIdAsync(productionRunId, ProductionRunUtil.Includes);
                    if (productionRun == null) { throw new ProductionRunNotFoundException("ProductionRun not found."); }

                    // The batch must belong to this run. A batch from another run, or a run whose
                    // ProductionBatches is null, fails here with ProductionRunNotFoundException,
                    // the same type as a missing run.
                    var productionBatch = productionRun.ProductionBatches?.FirstOrDefault(pb => pb.Id == productionBatchId);

                    if (productionBatch == null) { throw new ProductionRunNotFoundException("ProductionBatch not found."); }

                    // The caller's value is stored as is, so this method can both set and clear
                    // the flag.
                    productionBatch.IsAwaitingConfirmation = value;

                    await _productionBatchRepository.UpdateAsync(productionBatch);

                    await transaction.CommitAsync();

                    return productionRun;
                }
                catch
                {
                    await transaction.RollbackAsync();
                    throw;
                }
            }
            finally
            {
                _incrementGate.Release();
            }
        }

        public async Task<ProductionRun> ConfirmBatchFinishedProductsAsync(Guid productionRunId, Guid productionBatchId)
        {
            // This operation must be serialized to prevent concurrent changes
            await _incrementGate.WaitAsync();
            // Same lock, transaction, reload and batch lookup as
            // SetBatchAwaitingConfirmationAsync; only the flag written differs.
            try
            {
                await using var transaction = await _dbContext.Database.BeginTransactionAsync();

                try
                {
                    var productionRun = await FindByIdAsync(productionRunId, ProductionRunUtil.Includes);
                    if (productionRun == null) { throw new ProductionRunNotFoundException("ProductionRun not found."); }


                    var productionBatch = productionRun.ProductionBatches?.FirstOrDefault(pb => pb.Id == productionBatchId);

                    if (productionBatch == null) { throw new ProductionRunNotFoundException("ProductionBatch not found."); }

                    // Only ever set to true here; confirming an already confirmed batch writes
                    // true again without error.
                    productionBatch.FinishedGoodsConfirmed = true;

                    await _productionBatchRepository.UpdateAsync(productionBatch);

                    await transaction.CommitAsync();

                    return productionRun;
                }
                catch
                {
                    await transaction.RollbackAsync();
                    throw;
                }
            }
            finally
            {
                _incrementGate.Release();
            }
        }

        public async Task<ProductionRun> ConfirmBatchByproductsAsync(Guid productionRunId, Guid productionBatchId)
        {
            // This operation must be serialized to prevent concurrent changes
            await _incrementGate.WaitAsync();
            // Same pattern as ConfirmBatchFinishedProductsAsync, for the by-products flag.
            try
            {
                await using var transaction = await _dbContext.Database.BeginTransactionAsync();

                try
                {
                    var productionRun = await FindByIdAsync(productionRunId, ProductionRunUtil.Includes);
                    if (productionRun == null) { throw new ProductionRunNotFoundException("ProductionRun not found."); }


                    var productionBatch = productionRun.ProductionBatches?.FirstOrDefault(pb => pb.Id == productionBatchId);

                    if (productionBatch == null) { throw new ProductionRunNotFoundException("ProductionBatch not found."); }

                    // Like the finished goods flag, this one is only set to true by this method.
                    productionBatch.ByproductsConfirmed = true;

                    await _productionBatchRepository.UpdateAsync(productionBatch);

                    await transaction.CommitAsync();

                    return productionRun;
                }
                catch
                {
                    await transaction.RollbackAsync();
                    throw;
                }
            }
            finally
            {
                _incrementGate.Release();
            }
        }

        public async Task<ProductionRun> ConfirmSupplyBatchAsync(Guid productionRunId, Guid productionBatchId, Guid productionRunSupplyBatchId, decimal crackedQuantity, decimal dirtyQuantity)
        {
            // This operation must be serialized to prevent concurrent changes
            await _incrementGate.WaitAsync();
            // Serialized and transactional like the other actions; the run, the batch and then the
            // supply batch must each be found or a ProductionRunNotFoundException is thrown.
            try
            {
                await using var transaction = await _dbContext.Database.BeginTransactionAsync();

                try
                {
                    var productionRun = await FindByIdAsync(productionRunId, ProductionRunUtil.Includes);
                    if (productionRun == null) { throw new ProductionRunNotFoundException("ProductionRun not found."); }

                    var productionBatch = productionRun.ProductionBatches?.FirstOrDefault(pb => pb.Id == productionBatchId);
                    if (productionBatch == null) { throw new ProductionRunNotFoundException("ProductionBatch not found."); }

                    // The supply batch is looked up through the production batch's own
                    // ProductionRunSupplyBatches, so it must be linked to that batch and not only
                    // to some supply of the run.
                    var productionRunSupplyBatch = productionBatch.ProductionRunSupplyBatches?.FirstOrDefault(prsb => prsb.Id == productionRunSupplyBatchId);
                    if (productionRunSupplyBatch == null) { throw new ProductionRunNotFoundException("ProductionRunSupplyBatch not found."); }

                    productionRunSupplyBatch.IsConfirmed = true;
                    // The quantities are assigned, not added: a second confirmation replaces the
                    // cracked and dirty counts stored by the first.
                    productionRunSupplyBatch.CrackedQuantity = crackedQuantity;
                    productionRunSupplyBatch.DirtyQuantity = dirtyQuantity;

                    await _productionRunSupplyBatchRepository.UpdateAsync(productionRunSupplyBatch);

                    await transaction.CommitAsync();

                    return productionRun;
                }
                catch
                {
                    await transaction.RollbackAsync();
                    throw;
                }
            }
            finally
            {
                _incrementGate.Release();
            }
        }

        public async Task<ProductionRun> IncrementProductionRunProductReportedQuantityByEggGraderIdAsync(Guid eggGraderId, string gtin)
        {
            // This operation must be serialized to prevent concurrent changes
            await _incrementGate.WaitAsync();
            try
            {
                await using var transaction = await _dbContext.Database.BeginTransactionAsync();

                try
                {
                    // The run is found through the grader, not by id: the unfinished run for
                    // eggGraderId, and within it the batch that ProductionRunModel reports as
                    // current.
                    var productionRun = await GetUnfinishedProductionRunAsync(eggGraderId);
                    
                    var productionRunModel = new ProductionRunModel(productionRun);

                    var currentProductionBatch = GetCurrentProductionBatchModel(productionRunModel);

                    // The GTIN selects the link in the current batch; its parent product is then
                    // taken from the run's entity list, and First throws InvalidOperationException
                    // if no product has that Id.
                    var productionRunProductBatch = GetProductionRunProductBatchByGtin(productionRunModel, currentProductionBatch, gtin);
                    var productionRunProduct = new ProductionRunProductModel(productionRun.ProductionRunProducts
                        .First(prp => prp.Id == productionRunProductBatch.ProductionRunProductId));

                    // Only the reported counters move, by one on the link and one on the product;
                    // produced quantities and the batch document are left as they are, unlike the
                    // method below.
                    productionRunProductBatch.ReportedQuantity += 1m;
                    productionRunProduct.ReportedQuantity += 1m;

                    // Both rows are written through the models' entities inside the transaction,
                    // so a failure on the second update rolls back the first.
                    await _productionRunProductRepository.UpdateAsync(productionRunProduct.GetEntity());
                    await _productionRunProductBatchRepository.UpdateAsync(productionRunProductBatch.GetEntity());

                    await transaction.CommitAsync();

                    return productionRun;
                }
                catch
                {
                    await transaction.RollbackAsync();
                    throw;
                }
            }
            finally
            {
                _incrementGate.Release();
            }
        }

        public async Task<ProductionRun> IncrementProductionRunProductQuantityByEggGraderIdAsync(
            Guid eggGraderId,
            string gtin,
            bool isManual)
        {
            // This operation must be serialized to prevent concurrent changes
            await _incrementGate.WaitAsync();
            try
            {
                // Every step from here to the commit runs in one transaction, so an exception in
                // any allocation or save leaves no partial unit behind.
                await using var transaction = await _dbContext.Database.BeginTransactionAsync();

                try
                {
                    var productionRun = await GetUnfinishedProductionRunAsync(eggGraderId);
                    
                    var productionRunModel = new ProductionRunModel(productionRun);
                    // A missing current batch aborts the call here, before any document or counter
                    // is touched.
                    var currentProductionBatch = GetCurrentProductionBatchModel(productionRunModel);
                    
                    // Loaded with DocumentLPIncludes; DocumentLines is forced non-null because
                    // GetOrCreateComponentLine adds to it without its own null check.
                    var productionBatchDocument = await GetProductionBatchDocumentAsync(currentProductionBatch);
                    productionBatchDocument.DocumentLines ??= [];
                    
                    var productionRunProductBatch = GetProductionRunProductBatchByGtin(productionRunModel, currentProductionBatch, gtin);
                    var productionRunProduct = new ProductionRunProductModel(productionRun.ProductionRunProducts
                        .First(prp => prp.Id == productionRunProductBatch.ProductionRunProductId));
                    
                    // The base unit and the production location are fixed records looked up by
                    // constant ids; either missing aborts the whole increment.
                    var baseUnitUom = await _uomService.FindByIdAsync(UOM.BaseUnitId)
                        ?? throw new Exception("baseUnitUom is null");

                    var productionLocation = await _locationService.FindByIdAsync(Location.ProductionId)
                        ?? throw new Exception("productionLocation is null");
                    
                    // Missing BOM or packaging counts as 1. Example: BOM FreshEggQuantity 1 and
                    // packaging Quantity 6 give a component quantity of 6 eggs per unit recorded.
                    var (bomQuantity, packagingQuantity) = GetBomAndPackagingQuantities(productionRunProduct);
                    var componentQuantity = bomQuantity * packagingQuantity;

                    // Stock sources are computed once for this product and shared by the egg, BOM
                    // and packaging allocations below.
                    var replenishments = await _productionReplenishmentService.CalculateReplenishmentsAsync(productionRunModel, productionRunProduct.Id, false);

                    // The finished product is booked first because its lot's product decides the
                    // egg sizes used to split the egg inputs.
                    var productionLot = await AllocateFinishedProduct(productionRunProduct, productionBatchDocument, currentProductionBatch, baseUnitUom, productionLocation);
                    
                    // Reloaded with TradeLot and the egg size includes, so AllocateEggInputsAsync
                    // finds ProductEggSizeMappings loaded whether the lot was just created or
                    // taken from an existing allocation.
                    productionLot = await _lotService.FindByIdAsync(productionLot.Id!.Value, ["TradeLot", "Product", "Product.ProductEggSizeMappings", "Product.ProductEggSizeMappings.EggSize"])
                        ?? throw new Exception("productionLot is null");
                    
                    await AllocateEggInputsAsync(productionRunModel, productionRunProduct, productionBatchDocument, currentProductionBatch, replenishments, baseUnitUom, productionLocation, componentQuantity, productionLot);
                    
                    // The BOM and packaging steps are synchronous and only change the in-memory
                    // document; nothing they add is stored until SaveDocumentAsync below.
                    AllocateBomPackingMaterials(productionRunProduct, productionBatchDocument, currentProductionBatch, replenishments, productionLocation, packagingQuantity, productionLot);
                    
                    AllocatePackagingMaterials(productionRunProduct, productionBatchDocument, currentProductionBatch, replenishments, productionLocation, productionLot);
                    
                    // One call records exactly one unit: the link, the product and the document's
                    // QuantityProduced each grow by one.
                    productionRunProductBatch.Quantity += 1;
                    productionRunProduct.Quantity += 1;
                    productionBatchDocument.QuantityProduced += 1;

                    // A manual unit also counts as reported in the same step, whereas
                    // IncrementProductionRunProductReportedQuantityByEggGraderIdAsync moves only
                    // the reported counters.
                    if (isManual)
                    {
                        productionRunProductBatch.ReportedQuantity += 1m;
                        productionRunProduct.ReportedQuantity += 1m;
                    }

                    // The document, with every line and allocation added above, is saved before
                    // the two counter rows; all three writes commit together.
                    await _documentService.SaveDocumentAsync(productionBatchDocument);
                    
                    await _productionRunProductRepository.UpdateAsync(productionRunProduct.GetEntity());
                    await _productionRunProductBatchRepository.UpdateAsync(productionRunProductBatch.GetEntity());
                    
                    await transaction.CommitAsync();
                    
                    return productionRun;
                }
                catch
                {
                    await transaction.RollbackAsync();
                    throw;
                }
            }
            finally
            {
                _incrementGate.Release();
            }
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Wraps the nullable lookup so the increment actions fail with
        /// ProductionRunNotFoundException when the grader has no unfinished run.
        /// </summary>
        private async Task<ProductionRun> GetUnfinishedProductionRunAsync(Guid eggGraderId)
            => await FindUnfinishedByEggGraderIdAsync(eggGraderId, ProductionRunUtil.Includes)
                ?? throw new ProductionRunNotFoundException("ProductionRun not found.");

        /// <summary>
        /// The choice of current batch belongs to ProductionRunModel; this only turns a null into
        /// ProductionBatchNotFoundException.
        /// </summary>
        private static ProductionBatchModel GetCurrentProductionBatchModel(ProductionRunModel productionRunModel)
        {
            var model = productionRunModel.CurrentProductionBatch;
            
            if (model == null)
            {
                throw new ProductionBatchNotFoundException("Current ProductionBatch not found.");
            }

            return model;
        }

        /// <summary>
        /// Throws a plain Exception when the batch entity reports itself incomplete, and
        /// ProductionBatchDocumentNotFoundException when it has no document id; otherwise returns
        /// the entity.
        /// </summary>
        private static ProductionBatch GetValidatedCurrentProductionBatch(ProductionBatchModel currentProductionBatchModel)
        {
            var currentProductionBatch = currentProductionBatchModel.GetEntity();

            if (!currentProductionBatch.IsComplete())
            {
                throw new Exception("Current ProductionBatch is incomplete.");
            }

            if (!currentProductionBatch.ProductionBatchDocumentId.HasValue)
            {
                throw new ProductionBatchDocumentNotFoundException();
            }

            return currentProductionBatch;
        }

        /// <summary>
        /// Obtém o documento já inicializado do ProductionBatch.
        /// </summary>
        private async Task<Document> GetProductionBatchDocumentAsync(ProductionBatchModel currentProductionBatch)
        {
            // A batch with no document id and an id that finds no document both end in
            // ProductionBatchDocumentNotFoundException.
            if (!currentProductionBatch.ProductionBatchDocumentId.HasValue)
            {
                throw new ProductionBatchDocumentNotFoundException();
            }

            var document = await _documentService.FindByIdAsync(
                currentProductionBatch.ProductionBatchDocumentId.Value,
                DocumentUtil.DocumentLPIncludes);

            if (document == null)
            {
                throw new ProductionBatchDocumentNotFoundException();
            }

            return document;
        }

        /// <summary>
        /// Localiza o ProductionRunProductBatch pelo GTIN considerando packaging.
        /// </summary>
        private static ProductionRunProductBatchModel GetProductionRunProductBatchByGtin(
            ProductionRunModel productionRunModel,
            ProductionBatchModel currentProductionBatch,
            string gtin)
        {
            // Keeps the current batch's links whose parent product has packaging with this GTIN; a
            // link whose product is missing from the model or has no packaging never matches.
            var matches = (currentProductionBatch.ProductionRunProductBatches ?? [])
                .Where(prp =>
                {
                    var productionRunProduct = productionRunModel.ProductionRunProducts
                        .FirstOrDefault(x => x.Id == prp.ProductionRunProductId);

                    if (productionRunProduct == null)
                    {
                        return false;
                    }

                    return productionRunProduct.ProductPackaging?.GTIN == gtin;
                })
                .ToList();

            // No match throws ProductionRunProductNotFoundException; with several matches the
            // first in the batch's link order wins.
            if (matches.Count == 0)
            {
                throw new ProductionRunProductNotFoundException();
            }

            return matches.First();
        }

        /// <summary>
        /// Extrai quantidades de BOM (FreshEggQuantity) e Packaging (Quantity).
        /// </summary>
        private static (decimal BomQuantity, decimal PackagingQuantity) GetBomAndPackagingQuantities(
            ProductionRunProductModel productionRunProduct)
        {
            // Both start at 1, so a product with neither BOM nor packaging consumes one egg per
            // unit; with packaging Quantity 12 and no BOM the pair is (1, 12).
            var bomQuantity = 1m;
            var packagingQuantity = 1m;

            if (productionRunProduct.ProductPackaging != null)
            {
                packagingQuantity = productionRunProduct.ProductPackaging.Quantity;
            }

            if (productionRunProduct.BOM != null)
            {
                bomQuantity = productionRunProduct.BOM.FreshEggQuantity;
            }

            return (bomQuantity, packagingQuantity);
        }

        /// <summary>
        /// Obtém ou cria a DocumentLine de insumo (RawEgg) para registro de alocações de ovos.
        /// </summary>
        private DocumentLine GetOrCreateEggInputComponentLine(
            Document productionBatchDocument,
            decimal componentQuantity,
            UOM baseUnitUom)
        {
            // Only one EggInput line exists per document, shared by every product recorded into
            // it.
            productionBatchDocument.DocumentLines ??= [];

            var eggInputComponentLine = productionBatchDocument.DocumentLines
                .FirstOrDefault(dl => dl.DocumentLineType == DocumentLineType.EggInput);

            if (eggInputComponentLine == null)
            {
                // OrderedQuantity is set only when the line is created, from the product that
                // first creates it. Example: 6 eggs per unit and QuantityPlanned 100 give 600;
                // later calls for other products leave it unchanged.
                eggInputComponentLine = new DocumentLine
                {
                    DocumentLineType = DocumentLineType.EggInput,
                    OrderedQuantity = componentQuantity * productionBatchDocument.QuantityPlanned,
                    Quantity = 0m,
                    DocumentId = productionBatchDocument.Id!.Value,
                    UOMId = UOM.BaseUnitId,
                    UOM = baseUnitUom
                };

                productionBatchDocument.DocumentLines.Add(eggInputComponentLine);
            }

            // Ensured here so callers can add allocations to the line without a further null
            // check.
            eggInputComponentLine.DocumentLineAllocations ??= [];

            return eggInputComponentLine;
        }

        /// <summary>
        /// Adiciona ao DocumentLine de "RawEgg" as alocações para repor RawEggs baseados 
        /// nos eggSupplies.
        /// </summary>
        private async Task AllocateEggInputsAsync(
            ProductionRunModel productionRunModel,
            ProductionRunProductModel productionRunProduct,
            Document productionBatchDocument,
            ProductionBatchModel currentProductionBatch,
            IEnumerable<ProductionReplenishmentModel> replenishments,
            UOM baseUnitUom,
            Location productionLocation,
            decimal componentQuantity,
            Lot productionLot)
        {
            // Splits the eggs of one unit evenly across every source and egg size, adding to one
            // allocation per distinct source and size on the shared EggInput line and recomputing
            // the line total after each addition.
            var eggInputComponentLine = GetOrCreateEggInputComponentLine(
                productionBatchDocument,
                componentQuantity,
                baseUnitUom);

            // Only replenishments whose product type code is "rawegg" are egg sources; the others
            // feed the packaging steps.
            var rawEggReplenishments = replenishments
                .Where(r => r.Product.ProductType.Code == "rawegg")
                .ToList();
            
            // The divisor starts as the number of stock sources and is raised below by the
            // accumulator supplies, so it ends equal to the number of sources that receive a
            // share.
            var rawEggDiv = rawEggReplenishments.Count;
            
            if (productionRunModel.EggGrader == null)
            {
                throw new ArgumentException("ProductionRunModel must have an EggGrader defined.");
            }
            // A run without a grader fails here with ArgumentException; the grader's track lane
            // mappings decide which zones serve this product's lanes.
            var eggGrader = new EggGraderModel(productionRunModel.EggGrader);

            // Get Zone where productionRunProduct.Lanes are present in TrackGroupLaneMappings
            var zones = eggGrader.TrackLaneMappings!
                .Where(kvp => kvp.Value.Intersect(productionRunProduct.Lanes).Any())
                .Select(kvp => kvp.Key)
                .ToList();

            // A product whose lanes appear in no zone of the grader cannot be fed, so the call
            // aborts.
            if (!zones.Any())
            {
                throw new Exception("EggGrader does not have any TrackGroupLaneMappings defined.");
            }

            // eggSizes is re-enumerated by each Count() below. With no sizes the inner loops never
            // run, so nothing is allocated and the division by its count is never reached.
            var eggSizes = productionLot.Product.ProductEggSizeMappings
                .Select(x => x.EggSize);

            var productionRunSupplies = productionRunModel.ProductionRunSupplies??[];

            // Counts active accumulator supplies feeding one of the zones. Example: two raw egg
            // replenishments and one such supply give a divisor of 3.
            rawEggDiv += productionRunSupplies.Count(s =>
                s.ProductionRunSupplyStatus.Code == "active" &&
                s.InfeedTypeCode == Data.Enums.InfeedTypeCode.Accumulator &&
                s.Zones.Select(int.Parse).Intersect(zones).Any());

            foreach (var productionRunSupply in productionRunSupplies
                .Where(s => s.ProductionRunSupplyStatus.Code == "active"))
            {
                // Zones are stored as strings and parsed here; int.Parse throws FormatException on
                // a zone that is not a whole number, aborting the increment.
                if (productionRunSupply.Zones
                        .Select(int.Parse)
                        .Intersect(zones)
                        .Any())
                {
                    if (productionRunSupply.InfeedTypeCode == Data.Enums.InfeedTypeCode.Accumulator)
                    {
                        // Accumulator eggs are attributed to a pavilion, which gives both the
                        // origin location and the producer code of the lot.
                        if(productionRunSupply.Pavillion == null)
                        {
                            throw new Exception("Pavillion is required for Accumulator infeed type.");
                        }

                        // The raw egg product is found by filter: active, raw egg type, this
                        // supply's production system and grade A.
                        var products = await _productService.GetAllAsync(
                            filter: new ProductFilter
                            {
                                ActivityStatusId = ActivityStatus.ActiveId,
                                ProductTypeIds = [ProductType.RawEggId],
                                EggProductionSystemId = productionRunSupply.EggProductionSystemId,
                                EggGradeId = EggGrade.AId
                            },
                            includes: [
                                "EggProductionSystem",
                                "ProductType",
                                "StockTrackingType"
                            ]);

                        // Zero or several matching products both abort the call, since the
                        // allocation needs exactly one product.
                        if(products.Count() != 1)
                        {
                            throw new Exception("There should be exactly one product for the given EggProductionSystem and ProductType.");
                        }

                        var lotType = await _lotTypeService.FindByIdAsync(LotType.RawEggId) 
                            ?? throw new Exception("Hatchery Lot Type not found.");

                        var product = products.First();
                        // The lot is built in memory with today's date; its lay date, production
                        // system and producer code serve as the match key for existing allocations
                        // and, when none matches, it is attached to the new allocation.
                        var lot = LotUtil.CreateHatcheryLot(
                            lotType: lotType,
                            series: productionBatchDocument.Series!,
                            product: product,
                            dateTime: DateTime.Today,
                            productionRunSupply.EggProductionSystem!,
                            productionRunSupply.Pavillion!.EggProducerCode);

                        eggInputComponentLine.DocumentLineAllocations ??= [];

                        foreach (var eggSize in eggSizes)
                        {
                            // An allocation is reused only when lot data, product, pavilion,
                            // production batch and egg size all match, so each combination keeps
                            // one row that grows with every unit.
                            var rawEggAllocation = eggInputComponentLine.DocumentLineAllocations
                                .FirstOrDefault(dla =>
                                    dla.Lot != null &&
                                    dla.Lot.LayDate == lot.LayDate &&
                                    dla.Lot.EggProductionSystemId == lot.EggProductionSystem!.Id &&
                                    dla.Lot.EggProducerCode == lot.EggProducerCode &&

                                    dla.ProductId == product.Id &&
                                    dla.OriginLocationId == productionRunSupply.Pavillion.Id &&
                                    dla.ProductionBatch.Id == currentProductionBatch.Id &&
                                    dla.EggSizeId == eggSize.Id
                            );

                            if (rawEggAllocation == null)
                            {
                                rawEggAllocation = new DocumentLineAllocation
                                {
                                    DocumentId = productionBatchDocument.Id!.Value,
                                    DocumentLineId = eggInputComponentLine.Id,

                                    Product = product,
                                    ProductId = product.Id,

                                    UOMId = UOM.BaseUnitId,
                                    UOM = baseUnitUom,

                                    Quantity = 0m,

                                    Lot = lot,
                                    LotId = lot?.Id,

                                    OriginLocation = productionRunSupply.Pavillion,
                                    DestinationLocation = productionLocation,
                                    ProductionBatch = currentProductionBatch.GetEntity(),

                                    EggSize = eggSize
                                };

                                eggInputComponentLine.DocumentLineAllocations.Add(rawEggAllocation);
                            }

                            // Each allocation gets componentQuantity / rawEggDiv / number of
                            // sizes. Example: 6 eggs, divisor 3 and two sizes give 1 per
                            // allocation, and the six allocations add up to the 6 eggs of the
                            // unit.
                            rawEggAllocation.Quantity +=
                                componentQuantity
                                / rawEggDiv
                                / eggSizes.Count();

                            // The line total is recomputed from all its allocations, so it also
                            // includes allocations made earlier for other products.
                            eggInputComponentLine.Quantity = eggInputComponentLine
                                .DocumentLineAllocations
                                .Sum(dla => dla.Quantity);
                        }
                    }
                }
            }

            // supplies
            foreach (var replenishment in rawEggReplenishments)
            {
                // A raw egg replenishment with no lines aborts the whole increment.
                if(!replenishment.Lines.Any())
                {
                    throw new Exception("Sem abastecimento");
                }
                // Only the first line's stock level is used as the source; further lines of the
                // same replenishment get nothing.
                var stockReplenishmentLine = replenishment.Lines.First();

                var stockLevel = stockReplenishmentLine.StockLevel;

                eggInputComponentLine.DocumentLineAllocations ??= [];
                
                foreach (var eggSize in eggSizes)
                {
                    // Stock sources match on lot id, product, handling unit, location, production
                    // batch and egg size; existing allocations need ProductionBatch loaded, since
                    // it is read here.
                    var rawEggAllocation = eggInputComponentLine.DocumentLineAllocations
                        .FirstOrDefault(dla =>
                            dla.Lot != null &&
                            dla.Lot.Id == stockLevel.Lot.Id &&
                            dla.ProductId == stockLevel.Product.Id &&
                            dla.OriginHandlingUnitId == stockLevel.HandlingUnit?.Id &&
                            dla.OriginLocationId == stockLevel.Location.Id &&
                            dla.ProductionBatch.Id == currentProductionBatch.Id &&
                            dla.EggSizeId == eggSize.Id
                    );

                    if (rawEggAllocation == null)
                    {
                        rawEggAllocation = new DocumentLineAllocation
                        {
                            DocumentId = productionBatchDocument.Id!.Value,
                            DocumentLineId = eggInputComponentLine.Id,

                            Product = stockLevel.Product,
                            ProductId = stockLevel.Product.Id,

                            UOMId = UOM.BaseUnitId,
                            UOM = baseUnitUom,

                            Quantity = 0m,

                            Lot = stockLevel.Lot,
                            LotId = stockLevel.Lot?.Id,

                            OriginHandlingUnit = stockLevel.HandlingUnit,

                            OriginLocation = stockLevel.Location,
                            DestinationLocation = productionLocation,
                            ProductionBatch = currentProductionBatch.GetEntity(),

                            EggSize = eggSize
                        };

                        eggInputComponentLine.DocumentLineAllocations.Add(rawEggAllocation);
                    }

                    // Same share as the accumulator allocations above, using the same divisor.
                    rawEggAllocation.Quantity +=
                        componentQuantity 
                        / rawEggDiv 
                        / eggSizes.Count();

                    eggInputComponentLine.Quantity = eggInputComponentLine
                        .DocumentLineAllocations
                        .Sum(dla => dla.Quantity);
                }
            }
        }

        /// <summary>
        /// Finds the ComponentSupply line for a product or adds one;
        /// productionBatchDocument.DocumentLines must already be non-null, which both callers
        /// ensure.
        /// </summary>
        private DocumentLine GetOrCreateComponentLine(
            Document productionBatchDocument,
            Product product,
            decimal orderedQuantity)
        {
            var componentLine = productionBatchDocument.DocumentLines
                .Where(dl => dl.DocumentLineType == DocumentLineType.ComponentSupply)
                .FirstOrDefault(cl => cl.Product?.Id == product.Id);

            // OrderedQuantity is written only on creation; later units for the same material only
            // add allocations to the existing line.
            if (componentLine == null)
            {
                componentLine = new DocumentLine
                {
                    Product = product,
                    ProductId = product.Id,

                    UOM = product.UOM,
                    UOMId = product.UOMId,

                    DocumentLineType = DocumentLineType.ComponentSupply,
                    OrderedQuantity = orderedQuantity,

                    Quantity = 0m,
                    DocumentId = productionBatchDocument.Id!.Value
                };

                productionBatchDocument.DocumentLines.Add(componentLine);
            }

            componentLine.DocumentLineAllocations ??= [];

            return componentLine;
        }

        /// <summary>
        /// Aloca materiais de embalagem da line de packaging criada no BOM.
        /// </summary>
        private void AllocateBomPackingMaterials(
            ProductionRunProductModel productionRunProduct,
            Document productionBatchDocument,
            ProductionBatchModel currentProductionBatch,
            IEnumerable<ProductionReplenishmentModel> replenishments,
            Location productionLocation,
            decimal packagingQuantity,
            Lot productionLot)
        {
            // A product without BOM lines books no BOM materials.
            if (productionRunProduct.BOM?.Lines == null || productionRunProduct.BOM.Lines.Count == 0)
            {
                return;
            }

            foreach (var bomLine in productionRunProduct.BOM.Lines)
            {
                // Only lines whose product type code is "packingmaterial" are booked; any other
                // BOM line is passed over.
                var packingMaterial = bomLine.Product;

                // Avoid breaking
                if (packingMaterial.ProductType.Code != "packingmaterial")
                {
                    continue;
                }

                // Planned use for the whole batch. Example: ProductQuantity 1, packaging 6 and
                // QuantityPlanned 100 give 600.
                var orderedQuantity =
                    bomLine.ProductQuantity *
                    packagingQuantity *
                    productionBatchDocument.QuantityPlanned;

                var componentLine = GetOrCreateComponentLine(
                    productionBatchDocument,
                    packingMaterial,
                    orderedQuantity);

                // The first replenishment for this material, and its first line, names the source
                // handling unit and lot.
                var replenishmentForProduct = replenishments
                    .FirstOrDefault(r => r.Product.Id == packingMaterial.Id);

                var stockLevel = replenishmentForProduct?.Lines.FirstOrDefault()?.StockLevel;

                Data.Entities.HandlingUnit? originHandlingUnit = null;
                Lot? lot = null;

                // Without a stock source the allocation is booked with no handling unit and no lot
                // rather than failing.
                if (stockLevel != null)
                {
                    originHandlingUnit = stockLevel.HandlingUnit;
                    lot = stockLevel.Lot;
                }

                var allocation = GetOrCreateComponentAllocation(
                    componentLine,
                    packingMaterial,
                    productionBatchDocument,
                    currentProductionBatch,
                    productionLocation,
                    originHandlingUnit,
                    lot);

                // Per unit the allocation grows by ProductQuantity times packaging quantity, 6 in
                // the example above, and the line total is recomputed from all allocations.
                allocation.Quantity += bomLine.ProductQuantity * packagingQuantity;
                componentLine.Quantity = componentLine.DocumentLineAllocations.Sum(dla => dla.Quantity);
            }
        }

        /// <summary>
        /// Aloca materiais de embalagem (Packaging) para o lote, usando o packaging do produto.
        /// </summary>
        private void AllocatePackagingMaterials(
            ProductionRunProductModel productionRunProduct,
            Document productionBatchDocument,
            ProductionBatchModel currentProductionBatch,
            IEnumerable<ProductionReplenishmentModel> replenishments,
            Location productionLocation,
            Lot productionLot)
        {
            // Same flow as AllocateBomPackingMaterials, but driven by the packaging's own lines
            // and without the packaging multiplier.
            var productPackaging = productionRunProduct.ProductPackaging;
            if (productPackaging?.ProductPackagingLines == null
                || productPackaging.ProductPackagingLines.Count == 0)
            {
                return;
            }

            foreach (var packagingLine in productPackaging.ProductPackagingLines)
            {
                var packagingMaterial = packagingLine.Product;

                // Avoid breaking
                if (packagingMaterial.ProductType.Code != "packingmaterial")
                {
                    continue;
                }

                // Example: packaging line Quantity 1 and QuantityPlanned 100 order 100.
                var orderedQuantity =
                    packagingLine.Quantity *
                    productionBatchDocument.QuantityPlanned;

                var componentLine = GetOrCreateComponentLine(
                    productionBatchDocument,
                    packagingMaterial,
                    orderedQuantity);

                // The source is chosen exactly as for BOM materials: first replenishment and first
                // line, or none.
                var replenishmentForProduct = replenishments
                    .FirstOrDefault(r => r.Product.Id == packagingMaterial.Id);

                var stockLevel = replenishmentForProduct?.Lines.FirstOrDefault()?.StockLevel;

                Data.Entities.HandlingUnit? originHandlingUnit = null;
                Lot? lot = null;

                if (stockLevel != null)
                {
                    originHandlingUnit = stockLevel.HandlingUnit;
                    lot = stockLevel.Lot;
                }

                var allocation = GetOrCreateComponentAllocation(
                    componentLine,
                    packagingMaterial,
                    productionBatchDocument,
                    currentProductionBatch,
                    productionLocation,
                    originHandlingUnit,
                    lot);

                // Per unit the allocation grows by the packaging line's Quantity alone, not
                // multiplied by the packaging quantity.
                allocation.Quantity += packagingLine.Quantity;
                componentLine.Quantity = componentLine.DocumentLineAllocations.Sum(dla => dla.Quantity);
            }
        }

        /// <summary>
        /// Atualiza a DocumentLine de produto acabado do documento (FinishedProduct),
        /// garantindo SKU, packaging e BOM iguais aos do produto da OP.
        /// </summary>
        private async Task<Lot> AllocateFinishedProduct(
            ProductionRunProductModel productionRunProduct,
            Document document,
            ProductionBatchModel productionBatch,
            UOM baseUnitUom,
            Location productionLocation)
        {
            // An incomplete batch aborts before any line is created, since the lot data below come
            // from the batch.
            if(!productionBatch.GetEntity().IsComplete())
            {
                throw new Exception("Lote de produção Inválido");
            }

            document.DocumentLines ??= [];

            // One finished product line per product, packaging and BOM; ProductPackaging is read
            // without a null check, so it must be set, while a missing BOM matches a line with no
            // BOMId.
            var finishedProductLine = document.DocumentLines
                .FirstOrDefault(dl =>
                    dl.DocumentLineType == DocumentLineType.FinishedProduct &&
                    dl.ProductId == productionRunProduct.Product.Id &&
                    dl.ProductPackagingId == productionRunProduct.ProductPackaging.Id &&
                    dl.BOMId == productionRunProduct.BOM?.Id);

            if (finishedProductLine == null)
            {
                Console.WriteLine("UpdateFinishedProductLine - finishedProductLine is null");

                finishedProductLine = new DocumentLine
                {
                    DocumentLineType = DocumentLineType.FinishedProduct,
                    Product = productionRunProduct.Product,
                    ProductPackaging = productionRunProduct.ProductPackaging,
                    BOM = productionRunProduct.BOM,
                    UOM = baseUnitUom,
                    Quantity = 0m
                };

                document.DocumentLines.Add(finishedProductLine);
            }

            finishedProductLine.DocumentLineAllocations ??= [];

            // Only the first allocation is used, so each finished product line keeps a single lot
            // that collects every unit.
            var finishedProductAllocation = finishedProductLine.DocumentLineAllocations.FirstOrDefault();

            if (finishedProductAllocation == null)
            {
                // try get from DB first
                Lot? productionLot = null;
                
                // Before creating a lot, an existing one is looked up by lot type, product,
                // packing center, document date and the batch's lot sequence number.
                var productionLotFilter = new LotFilter
                    {
                        LotTypeId = LotType.FinishedProductId,
                        ProductId = productionRunProduct.Product.Id,
                        PackingCenterLocationId = productionBatch.PackingCenterLocation!.Id,
                        ProductionDate = document.Date,
                        SequenceNumber = productionBatch.LotSequenceNumber
                    };

                var productionLots = await _lotService.GetAllAsync(
                    productionLotFilter,
                    ["TradeLot", "Product", "Product.ProductEggSizeMappings", "Product.ProductEggSizeMappings.EggSize"]);

                Console.WriteLine($"UpdateFinishedProductLine - productionLots.Count: {productionLots.Count}");

                // More than one match aborts the call; exactly one is reused.
                if (productionLots.Count > 1)
                {
                    throw new Exception("Mais que um lote de produção encontrado para o produto.");
                }
                else if (productionLots.Count == 1)
                {
                    productionLot = productionLots.First();
                }
                else
                {
                    // The trade lot is found by the batch's TradeLotCode and created with the
                    // document date when absent, so the new lot always has one.
                    var tradeLot = await _tradeLotService.FindByCodeAsync(productionBatch.TradeLotCode);
                    if(tradeLot == null)
                    {
                        tradeLot = new TradeLot
                        {
                            Code = productionBatch.TradeLotCode,
                            ProductionDate = document.Date,
                            EggProducerTypeCode = Data.Enums.EggProducerTypeCode.Null
                        };
                        tradeLot = await _tradeLotService.SaveAsync(tradeLot);
                    }

                    var lotType = await _lotTypeService.FindByIdAsync(LotType.FinishedProductId);

                    // A new finished product lot takes its code, dates, origin data and sequence
                    // number from the batch and its series and date from the document.
                    productionLot = new Lot
                    {
                        Series = document.Series,
                        Code = productionBatch.BatchCode,
                        ProductionDate = document.Date,
                        SequenceNumber = productionBatch.LotSequenceNumber,
                        LotType = lotType,
                        PackingCenterLocation = productionBatch.PackingCenterLocation,
                        EggProductionSystem = productionBatch.EggProductionSystem!,
                        EggProducerCode = productionBatch.EggProducerCode,
                        LayDate = productionBatch.LayDate,
                        BestBeforeDate = productionBatch.BestBeforeDate,
                        Product = productionRunProduct.Product,
                        TradeLot = tradeLot
                    };

                    productionLot = await _lotService.SaveAsync(productionLot);
                }

                Console.WriteLine("UpdateFinishedProductLine - ProductionLot: " + productionLot.Code);
                Console.WriteLine("UpdateFinishedProductLine - TradeLot: " + productionLot.TradeLot?.Code);

                // The new allocation starts with the line's current Quantity, so units counted on
                // the line before any allocation existed move onto it; a new line starts at 0.
                finishedProductAllocation = new DocumentLineAllocation
                {
                    Product = productionRunProduct.Product,
                    
                    UOM = baseUnitUom,
                    
                    Lot = productionLot,
                    Quantity = finishedProductLine.Quantity,

                    OriginLocation = productionLocation,
                    DestinationLocation = document.DestinationLocation,
                    ProductionBatch = productionBatch.GetEntity()
                };

                finishedProductLine.DocumentLineAllocations.Add(finishedProductAllocation);
            }

            // One unit per call; the line total is then recomputed from its allocations.
            finishedProductAllocation.Quantity += 1m;

            finishedProductLine.Quantity = finishedProductLine
                .DocumentLineAllocations
                .Sum(dla => dla.Quantity);

            // The caller reloads this lot with the includes it needs before using it.
            return finishedProductAllocation.Lot!;
        }

        /// <summary>
        /// Localiza ou cria a DocumentLineAllocation de uma componente 
        /// (packaging ou BOM) a partir da handling unit de origem encontrada.
        /// </summary>
        private DocumentLineAllocation GetOrCreateComponentAllocation(
            DocumentLine componentLine,
            Product product,
            Document productionBatchDocument,
            ProductionBatchModel currentProductionBatch,
            Location productionLocation,
            Data.Entities.HandlingUnit? originHandlingUnit,
            Lot? lot)
        {
            // An allocation is reused when handling unit, lot, product and production batch all
            // match; null handling unit or lot ids match only allocations that also have none.
            var allocation = componentLine.DocumentLineAllocations
                .FirstOrDefault(dla =>
                    dla.OriginHandlingUnitId == originHandlingUnit?.Id &&
                    dla.LotId == lot?.Id &&
                    dla.ProductId == product.Id &&
                    dla.ProductionBatch.Id == currentProductionBatch.Id);

            if (allocation == null)
            {
                // A new allocation takes the document's OriginLocation as origin, unlike the egg
                // allocations, which use the stock or pavilion location; only the handling unit id
                // is set, not the reference.
                allocation = new DocumentLineAllocation
                {
                    DocumentId = productionBatchDocument.Id!.Value,
                    DocumentLineId = componentLine.Id,

                    Product = product,
                    ProductId = product.Id,

                    UOM = product.UOM,
                    UOMId = product.UOMId,

                    Quantity = 0m,

                    OriginHandlingUnitId = originHandlingUnit?.Id,

                    Lot = lot,
                    LotId = lot?.Id,

                    OriginLocation = productionBatchDocument.OriginLocation,
                    DestinationLocation = productionLocation,
                    ProductionBatch = currentProductionBatch.GetEntity()
                };

                componentLine.DocumentLineAllocations.Add(allocation);
            }

            return allocation;
        }

        #endregion
    }
}
