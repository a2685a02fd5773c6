// Stand-in for Prism's event aggregator (Prism.Core), written from the add-in's callers.
using System;

namespace Prism.Events
{
    /// <summary>
    /// Identifies one subscription; disposing it unsubscribes.
    /// </summary>
    public class SubscriptionToken : IDisposable
    {
        private Action<SubscriptionToken> _unsubscribe;

        public SubscriptionToken(Action<SubscriptionToken> unsubscribe)
        {
            _unsubscribe = unsubscribe;
        }

        public void Dispose()
        {
            _unsubscribe?.Invoke(this);
            _unsubscribe = null;
        }
    }

    /// <summary>
    /// Where a subscriber is called. Only the publisher's thread is served here.
    /// </summary>
    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread
    }
}
