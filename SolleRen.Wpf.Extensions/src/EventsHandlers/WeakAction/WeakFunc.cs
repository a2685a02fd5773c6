using System;
using System.Reflection;

namespace SolleRen.Wpf.Extensions.EventsHandlers.WeakAction
{
    /// <summary>
    /// A function that holds its target weakly. Execute returns default(TResult) once the target
    /// is gone.
    /// </summary>
    public class WeakFunc<TResult>
    {
        private readonly WeakReference _target;
        private readonly MethodInfo _method;
        private readonly Func<TResult> _staticFunc;

        public WeakFunc(Func<TResult> func) : this(func, false)
        {
        }

        public WeakFunc(Func<TResult> func, bool keepTargetAlive)
        {
            if (func.Target == null || keepTargetAlive)
            {
                _staticFunc = func;
                return;
            }

            _target = new WeakReference(func.Target);
            _method = func.Method;
        }

        public bool IsAlive => _staticFunc != null || _target.IsAlive;

        public TResult Execute()
        {
            if (_staticFunc != null)
            {
                return _staticFunc();
            }

            var target = _target.Target;
            return target != null ? (TResult)_method.Invoke(target, null) : default;
        }
    }
}
