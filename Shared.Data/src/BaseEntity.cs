/*
 * Root of every entity: a null Id marks a new row to the services, and IsDeleted hides the row
 * from queries.
 */
namespace Shared.Data;

public abstract class BaseEntity
{
    public Guid? Id { get; set; }
    public bool IsDeleted { get; set; }
}
