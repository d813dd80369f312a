/*
 * Repository contract for Product, adding a listing narrowed by an optional ProductFilter and
 * includes.
 */
using Shared.Data.Entities;
using Shared.Data.Filters;

namespace Shared.DB.Interfaces;

public interface IProductRepository : IBaseEntityRepository<Product>
{
    Task<List<Product>> GetAllAsync(ProductFilter? filter = null, string[]? includes = null);
}
