/*
 * Entity service for packaging types, adding nothing to the base operations.
 */
using Shared.Data.Entities;

namespace Shared.Interfaces;

public interface IProductPackagingTypeService : IBaseEntityService<ProductPackagingType>
{
}
