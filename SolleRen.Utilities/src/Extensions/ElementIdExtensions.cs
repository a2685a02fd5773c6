using Autodesk.Revit.DB;

namespace SolleRen.Utilities.Extensions
{
    /// <summary>
    /// Element id values read and made the same way whether Revit keeps them as int or as long.
    /// </summary>
    public static partial class ElementIdUtils
    {
        public static long IntOrLong(this ElementId id)
        {
            return id.Value;
        }
    }

    public static partial class ElementIdWrapper
    {
        public static ElementId Create(long id)
        {
            return new ElementId(id);
        }
    }
}

namespace SolleRen.Utilities.Extensions.ElementIdExtensions
{
    /// <summary>
    /// The same IntOrLong for callers that import this namespace only.
    /// </summary>
    public static partial class ElementIdExtension
    {
        public static long IntOrLong(this ElementId id)
        {
            return Extensions.ElementIdUtils.IntOrLong(id);
        }
    }
}
