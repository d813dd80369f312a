/*
 * Entity with only the inherited id and soft-delete flag.
 */
namespace Shared.Data.Entities;

public class ProductPackagingType : BaseEntity
{
}
