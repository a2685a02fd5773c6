namespace SolleRen.Common.ValueProviders.Interfaces
{
    /// <summary>
    /// Gives a value that needs no input, such as the storage schema of one kind of record.
    /// </summary>
    public interface IProvider<T>
    {
        T Provide();
    }
}
