using System;
using System.Reflection;

namespace SolleRen.Wpf.Extensions.EventsHandlers.WeakAction
{
    /// <summary>
    /// An action that holds its target weakly, so keeping the action does not keep the target
    /// alive. Execute does nothing once the target is gone.
    /// </summary>
    public class WeakAction<T>
    {
        private readonly WeakReference _target;
        private readonly MethodInfo _method;
        private readonly Action<T> _staticAction;

        public WeakAction(Action<T> action) : this(action, false)
        {
        }

        /// <summary>
        /// keepTargetAlive true holds the target strongly (for closures whose compiler-made
        /// target nobody else references).
        /// </summary>
        public WeakAction(Action<T> action, bool keepTargetAlive)
        {
            if (action.Target == null || keepTargetAlive)
            {
                _staticAction = action;
                return;
            }

            _target = new WeakReference(action.Target);
            _method = action.Method;
        }

        public bool IsAlive => _staticAction != null || _target.IsAlive;

        public void Execute(T parameter)
        {
            if (_staticAction != null)
            {
                _staticAction(parameter);
                return;
            }

            var target = _target.Target;
            if (target != null)
            {
                _method.Invoke(target, new object[] { parameter });
            }
        }
    }
}
