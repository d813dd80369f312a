/*
 * Repository contract for ProductEggSizeMapping, adding lookup by product id and a listing that
 * takes a filter, includes and an includeDeleted flag.
 */
using Shared.Data.Entities;
using Shared.Data.Filters;

namespace Shared.DB.Interfaces;

public interface IProductEggSizeMappingRepository : IBaseEntityRepository<ProductEggSizeMapping>
{
    Task<List<ProductEggSizeMapping>> GetByProductIdAsync(Guid productId, string[]? includes = null);

    Task<List<ProductEggSizeMapping>> GetAllAsync(ProductEggSizeMappingFilter? filter = null, string[]? includes = null, bool includeDeleted = false);
}
