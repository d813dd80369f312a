/*
 * Keeps raised events in memory in the order they were raised. Raise completes at once.
 */
using Shared.Events.Interfaces;

namespace Shared.Events;

public class EntityEventStore : IEntityEventStore
{
    private readonly List<object> _events = [];

    public IReadOnlyList<object> Events => _events;

    public Task Raise(object entityEvent)
    {
        _events.Add(entityEvent);
        return Task.CompletedTask;
    }
}
