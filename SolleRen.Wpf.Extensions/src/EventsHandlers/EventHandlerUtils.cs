using System;
using System.Reflection;

namespace SolleRen.Wpf.Extensions.EventsHandlers
{
    /// <summary>
    /// Weak event subscriptions: the source keeps only a weak reference to the handler's target.
    /// </summary>
    public static class EventHandlerUtils
    {
        /// <summary>
        /// Wraps an (object sender, TEventArgs e) handler so that the event source does not keep
        /// the handler's target alive. Once the target is collected, the next raise calls
        /// unregister with the wrapper, so the source can drop it.
        /// </summary>
        public static TDelegate MakeWeakSpecial<TDelegate>(TDelegate handler, Action<TDelegate> unregister) where TDelegate : class
        {
            var strong = handler as Delegate;
            if (strong == null)
            {
                throw new ArgumentException("handler must be a delegate", nameof(handler));
            }

            // A static handler has no target to keep alive.
            if (strong.Target == null)
            {
                return handler;
            }

            var relay = new WeakRelay<TDelegate>(strong, unregister);
            var wrapper = Delegate.CreateDelegate(typeof(TDelegate), relay, WeakRelay<TDelegate>.InvokeMethod) as TDelegate;
            relay.Wrapper = wrapper;
            return wrapper;
        }

        private class WeakRelay<TDelegate> where TDelegate : class
        {
            internal static readonly MethodInfo InvokeMethod = typeof(WeakRelay<TDelegate>).GetMethod(nameof(Invoke), BindingFlags.Instance | BindingFlags.NonPublic);

            private readonly WeakReference _target;
            private readonly MethodInfo _method;
            private readonly Action<TDelegate> _unregister;

            internal TDelegate Wrapper;

            internal WeakRelay(Delegate handler, Action<TDelegate> unregister)
            {
                _target = new WeakReference(handler.Target);
                _method = handler.Method;
                _unregister = unregister;
            }

            private void Invoke(object sender, EventArgs e)
            {
                var target = _target.Target;
                if (target != null)
                {
                    _method.Invoke(target, new[] { sender, e });
                    return;
                }

                _unregister?.Invoke(Wrapper);
            }
        }
    }
}
