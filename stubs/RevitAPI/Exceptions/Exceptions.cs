// Stand-in for Revit's API: the exceptions of Autodesk.Revit.Exceptions that the add-in catches or the stand-in throws
// (ArgumentsInconsistentException and InternalException are in DB/Geometry/GeometryExceptions.cs).
// Like those, they derive from System's exceptions, and Revit's own ApplicationException, ArgumentException and
// InvalidOperationException are left out: files that import both System and this namespace name System's by the bare name.
namespace Autodesk.Revit.Exceptions
{
    /// <summary>Thrown by the selection prompts when the user cancels (Esc).</summary>
    public partial class OperationCanceledException : System.ApplicationException
    {
        public OperationCanceledException() { }
        public OperationCanceledException(string message) : base(message) { }
    }

    /// <summary>Thrown when the model is changed while no transaction is open.</summary>
    public partial class ModificationOutsideTransactionException : System.InvalidOperationException
    {
        public ModificationOutsideTransactionException() { }
        public ModificationOutsideTransactionException(string message) : base(message) { }
    }

    /// <summary>Thrown when an object that no longer exists (a deleted element, a removed parameter) is used.</summary>
    public partial class InvalidObjectException : System.InvalidOperationException
    {
        public InvalidObjectException() { }
        public InvalidObjectException(string message) : base(message) { }
    }
}
