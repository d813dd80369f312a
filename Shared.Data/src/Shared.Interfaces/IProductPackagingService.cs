/*
 * Entity service for product packagings, adding nothing to the base operations.
 */
using Shared.Data.Entities;

namespace Shared.Interfaces;

public interface IProductPackagingService : IBaseEntityService<ProductPackaging>
{
}
