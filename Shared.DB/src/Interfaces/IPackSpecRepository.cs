/*
 * Repository contract for PackSpec, adding lookup of a single spec by its code.
 */
using Shared.Data.Entities;

namespace Shared.DB.Interfaces;

public interface IPackSpecRepository : IBaseEntityRepository<PackSpec>
{
    Task<PackSpec?> FindByCodeAsync(string code, string[]? includes = null);
}
