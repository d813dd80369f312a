/*
 * Entity service for products, plus listing by an optional filter with includes.
 */
using Shared.Data.Entities;
using Shared.Data.Filters;

namespace Shared.Interfaces;

public interface IProductService : IBaseEntityService<Product>
{
    Task<List<Product>> GetAllAsync(ProductFilter? filter = null, string[]? includes = null);
}
