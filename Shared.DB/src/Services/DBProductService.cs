/*
 * Product service that adds filtered listing, answered directly by the product repository with
 * optional include names; all other operations come from DBBaseEntityService.
 */
using Shared.Data.DbContexts;
using Shared.Data.Entities;
using Shared.Data.Filters;
using Shared.DB.Interfaces;
using Shared.Events.Interfaces;
using Shared.Interfaces;

namespace Shared.DB.Services
{
    public class DBProductService(
        AppDbContext dbContext,
        IProductRepository productRepository,
        IEntityEventStore entityEventStore) : DBBaseEntityService<Product>(dbContext, productRepository, entityEventStore), IProductService
    {
        /// <summary>
        /// A null filter or includes array is passed through as null.
        /// </summary>
        public async Task<List<Product>> GetAllAsync(ProductFilter? filter = null, string[]? includes = null)
            => await productRepository.GetAllAsync(filter, includes);
    }
}
