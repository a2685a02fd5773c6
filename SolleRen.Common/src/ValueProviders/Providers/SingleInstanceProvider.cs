using SolleRen.Common.ValueProviders.Interfaces;

namespace SolleRen.Common.ValueProviders.Providers
{
    /// <summary>
    /// Creates its value on the first Provide call and returns that same instance afterwards.
    /// </summary>
    public abstract class SingleInstanceProvider<T> : IProvider<T> where T : class
    {
        private T _value;

        public T Provide()
        {
            return _value ??= Create();
        }

        protected abstract T Create();
    }
}
