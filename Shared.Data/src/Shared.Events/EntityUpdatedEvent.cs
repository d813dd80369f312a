/*
 * Event carrying an entity that has just been updated.
 */
namespace Shared.Events;

public record EntityUpdatedEvent<T>(T Entity);
