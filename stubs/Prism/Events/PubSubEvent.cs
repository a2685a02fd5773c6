// Stand-in for Prism's event aggregator (Prism.Core), written from the add-in's callers.
using System;
using System.Linq;
using System.Reflection;

namespace Prism.Events
{
    /// <summary>
    /// An event with a payload. As in Prism, a subscription holds its subscriber weakly unless
    /// keepSubscriberReferenceAlive is true, so a collected view model stops receiving events.
    /// </summary>
    public class PubSubEvent<TPayload> : EventBase
    {
        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            return Subscribe(action, ThreadOption.PublisherThread, false, null);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive)
        {
            return Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive, null);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption)
        {
            return Subscribe(action, threadOption, false, null);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            return Subscribe(action, threadOption, keepSubscriberReferenceAlive, null);
        }

        public virtual SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            return InternalSubscribe(new Subscription(action, keepSubscriberReferenceAlive, filter));
        }

        public virtual void Publish(TPayload payload)
        {
            InternalPublish(payload);
        }

        public virtual void Unsubscribe(Action<TPayload> subscriber)
        {
            lock (Subscriptions)
            {
                var subscription = Subscriptions.OfType<Subscription>().FirstOrDefault(x => x.Matches(subscriber));
                if (subscription != null)
                {
                    Subscriptions.Remove(subscription);
                }
            }
        }

        public virtual bool Contains(Action<TPayload> subscriber)
        {
            lock (Subscriptions)
            {
                return Subscriptions.OfType<Subscription>().Any(x => x.Matches(subscriber));
            }
        }

        private class Subscription : IEventSubscription
        {
            private readonly Action<TPayload> _strongAction;
            private readonly WeakReference _target;
            private readonly MethodInfo _method;
            private readonly Predicate<TPayload> _filter;

            internal Subscription(Action<TPayload> action, bool keepAlive, Predicate<TPayload> filter)
            {
                _filter = filter;
                if (keepAlive || action.Target == null)
                {
                    _strongAction = action;
                }
                else
                {
                    _target = new WeakReference(action.Target);
                    _method = action.Method;
                }
            }

            public SubscriptionToken SubscriptionToken { get; set; }

            internal bool Matches(Action<TPayload> action)
            {
                if (_strongAction != null)
                {
                    return _strongAction == action;
                }

                return _method == action.Method && ReferenceEquals(_target.Target, action.Target);
            }

            private Action<TPayload> GetAction()
            {
                if (_strongAction != null)
                {
                    return _strongAction;
                }

                var target = _target.Target;
                return target == null ? null : (Action<TPayload>)Delegate.CreateDelegate(typeof(Action<TPayload>), target, _method);
            }

            public Action<object[]> GetExecutionStrategy()
            {
                var action = GetAction();
                if (action == null)
                {
                    return null;
                }

                return arguments =>
                {
                    var payload = arguments != null && arguments.Length > 0 && arguments[0] != null ? (TPayload)arguments[0] : default;
                    if (_filter == null || _filter(payload))
                    {
                        action(payload);
                    }
                };
            }
        }
    }
}
