// Stand-in for Revit's built-in enumerations: only the values the add-in names.
namespace Autodesk.Revit.DB
{
    public enum BuiltInCategory
    {
        INVALID = -1,
    }

    public enum BuiltInParameter
    {
        INVALID = -1,
    }
}
