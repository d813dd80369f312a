/*
 * Repository contract for PackSpecProduct links, adding lookups from either side: by product id or
 * by PackSpec id.
 */
using Shared.Data.Entities;

namespace Shared.DB.Interfaces;

public interface IPackSpecProductRepository : IBaseEntityRepository<PackSpecProduct>
{
    Task<List<PackSpecProduct>> GetByProductIdAsync(Guid productId, string[]? includes = null);

    Task<List<PackSpecProduct>> GetByPackSpecIdAsync(Guid packSpecId, string[]? includes = null);
}
