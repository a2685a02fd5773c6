// Stand-in for Prism's event aggregator (Prism.Core), written from the add-in's callers.
using System;

namespace Prism.Events
{
    public interface IEventSubscription
    {
        SubscriptionToken SubscriptionToken { get; set; }

        /// <summary>
        /// The call to make on publish, or null once the subscriber is gone.
        /// </summary>
        Action<object[]> GetExecutionStrategy();
    }
}
