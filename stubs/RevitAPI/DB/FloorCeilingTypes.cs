// Stand-in for Revit's API: the floor and ceiling types (host object types besides wall types).
namespace Autodesk.Revit.DB
{
    public partial class FloorType : HostObjAttributes
    {
    }

    public partial class CeilingType : HostObjAttributes
    {
    }
}
