/*
 * Event carrying an entity that has just been created.
 */
namespace Shared.Events;

public record EntityCreatedEvent<T>(T Entity);
