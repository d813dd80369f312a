/*
 * Entity service for lot types, adding nothing to the base operations.
 */
using Shared.Data.Entities;

namespace Shared.Interfaces;

public interface ILotTypeService : IBaseEntityService<LotType>
{
}
