// Stand-in for Prism's event aggregator (Prism.Core), written from the add-in's callers.
namespace Prism.Events
{
    /// <summary>
    /// Hands out one event instance per event type, shared by publishers and subscribers.
    /// </summary>
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }
}
