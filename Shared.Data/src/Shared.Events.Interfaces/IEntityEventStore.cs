/*
 * Receives entity events raised by services, passed as plain objects.
 */
namespace Shared.Events.Interfaces;

public interface IEntityEventStore
{
    Task Raise(object entityEvent);
}
