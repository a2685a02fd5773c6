/*
 * Holds one value set at construction; explicit interface implementation exposes it only through
 * an IArgument<T> reference.
 */
using SolleRen.Utilities;

namespace SolleRen.Revit.ExcelReader.Utils
{
    internal class Argument<T> : IArgument<T>
    {
        private T _value;

        public Argument(T value)
        {
            _value = value;
        }

        T IArgument<T>.Value => _value;
    }
}
