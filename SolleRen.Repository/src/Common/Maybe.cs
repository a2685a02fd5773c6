using System;

namespace SolleRen.Repository.Common
{
    /// <summary>
    /// A value that may be missing. Value may only be read when HasValue is true.
    /// </summary>
    public readonly struct Maybe<T>
    {
        private readonly T _value;

        public Maybe(T value)
        {
            _value = value;
            HasValue = value != null;
        }

        public bool HasValue { get; }

        public T Value => HasValue ? _value : throw new InvalidOperationException("The value is missing.");

        public static Maybe<T> None => default;
    }
}
