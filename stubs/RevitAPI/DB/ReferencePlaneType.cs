// Stand-in only, not a type of Revit's API: ColumnCorbelReinforcementTool imports `using static
// Autodesk.Revit.DB.ReferencePlaneType;` and uses nothing from it, so the name must exist as a type. It has no members.
namespace Autodesk.Revit.DB
{
    public static partial class ReferencePlaneType
    {
    }
}
