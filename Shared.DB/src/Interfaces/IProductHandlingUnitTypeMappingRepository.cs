/*
 * Repository contract for ProductHandlingUnitTypeMapping, adding a listing that takes a filter,
 * navigation includes and an includeDeleted flag.
 */
using Shared.Data.Entities;
using Shared.Data.Filters;

namespace Shared.DB.Interfaces;

public interface IProductHandlingUnitTypeMappingRepository : IBaseEntityRepository<ProductHandlingUnitTypeMapping>
{
    Task<List<ProductHandlingUnitTypeMapping>> GetAllAsync(ProductHandlingUnitTypeMappingFilter? filter = null, string[]? includes = null, bool includeDeleted = false);
}
