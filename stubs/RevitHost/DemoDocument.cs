// The host example's open document: a stand-in project with the rebar shapes and bar types loaded
// and two precast concrete columns of a 400 x 400 mm type.
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

namespace RevitHost
{
    public static class DemoDocument
    {
        private const double Mm = 1.0 / 304.8;

        public static UIApplication Open()
        {
            var document = StandIn.NewDocument("Demo");
            var level = StandIn.AddLevel(document, "Level 1", 0.0);
            StandIn.AddRebarShape(document, "M_00", RebarStyle.Standard);
            StandIn.AddRebarShape(document, "M_T1", RebarStyle.StirrupTie);
            StandIn.AddRebarBarType(document, "10M", 10 * Mm, 60 * Mm, 40 * Mm);
            StandIn.AddRebarBarType(document, "16M", 16 * Mm, 96 * Mm, 64 * Mm);
            StandIn.AddRebarHookType(document, "Stirrup/Tie - 135 deg.", RebarStyle.StirrupTie);
            StandIn.AddRebarCoverType(document, "Cover 30 mm", 30 * Mm);

            var family = StandIn.AddFamily(document, "Precast-Rectangular Column", BuiltInCategory.OST_StructuralColumns, StructuralMaterialType.PrecastConcrete);
            var type = StandIn.AddFamilySymbol(family, "400 x 400mm", StandIn.RectangleProfile(400 * Mm, 400 * Mm),
                new Dictionary<string, double> { { "b", 400 * Mm }, { "h", 400 * Mm } });
            StandIn.AddColumn(type, new XYZ(0, 0, 0), 3000 * Mm, level);
            StandIn.AddColumn(type, new XYZ(6000 * Mm, 0, 0), 3000 * Mm, level);
            return StandIn.NewUIApplication();
        }
    }
}
