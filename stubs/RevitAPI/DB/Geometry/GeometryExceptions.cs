// Stand-in for Revit's API: the exceptions that the geometry classes throw.
// Revit derives them from its own ArgumentException/ApplicationException; the stand-in derives them from System's
// so that no second ArgumentException or ApplicationException name exists next to `using System`.
namespace Autodesk.Revit.Exceptions
{
    public partial class ArgumentsInconsistentException : System.ArgumentException
    {
        public ArgumentsInconsistentException() { }
        public ArgumentsInconsistentException(string message) : base(message) { }
    }

    public partial class InternalException : System.ApplicationException
    {
        public InternalException() { }
        public InternalException(string message) : base(message) { }
    }
}
