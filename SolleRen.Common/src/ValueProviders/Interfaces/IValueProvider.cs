namespace SolleRen.Common.ValueProviders.Interfaces
{
    /// <summary>
    /// Gives a value computed from an input, such as the elements of a document.
    /// </summary>
    public interface IValueProvider<TIn, TOut>
    {
        TOut Provide(TIn input);
    }
}
