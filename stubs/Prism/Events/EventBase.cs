// Stand-in for Prism's event aggregator (Prism.Core), written from the add-in's callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prism.Events
{
    /// <summary>
    /// Holds the subscriptions of one event.
    /// </summary>
    public abstract class EventBase
    {
        private readonly List<IEventSubscription> _subscriptions = new List<IEventSubscription>();

        protected SubscriptionToken InternalSubscribe(IEventSubscription subscription)
        {
            subscription.SubscriptionToken = new SubscriptionToken(Unsubscribe);
            lock (_subscriptions)
            {
                _subscriptions.Add(subscription);
            }

            return subscription.SubscriptionToken;
        }

        /// <summary>
        /// Calls every live subscription; subscriptions whose subscriber was collected are dropped.
        /// </summary>
        protected void InternalPublish(params object[] arguments)
        {
            List<Action<object[]>> strategies;
            lock (_subscriptions)
            {
                strategies = new List<Action<object[]>>();
                for (var i = _subscriptions.Count - 1; i >= 0; i--)
                {
                    var strategy = _subscriptions[i].GetExecutionStrategy();
                    if (strategy == null)
                    {
                        _subscriptions.RemoveAt(i);
                    }
                    else
                    {
                        strategies.Insert(0, strategy);
                    }
                }
            }

            foreach (var strategy in strategies)
            {
                strategy(arguments);
            }
        }

        public virtual void Unsubscribe(SubscriptionToken token)
        {
            lock (_subscriptions)
            {
                var subscription = _subscriptions.FirstOrDefault(x => x.SubscriptionToken == token);
                if (subscription != null)
                {
                    _subscriptions.Remove(subscription);
                }
            }
        }

        public virtual bool Contains(SubscriptionToken token)
        {
            lock (_subscriptions)
            {
                return _subscriptions.Any(x => x.SubscriptionToken == token);
            }
        }

        protected ICollection<IEventSubscription> Subscriptions => _subscriptions;
    }
}
