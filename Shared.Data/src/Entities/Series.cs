/*
 * Referenced by documents, lots and batches; it has only inherited fields.
 */
namespace Shared.Data.Entities;

public class Series : BaseEntity
{
}
