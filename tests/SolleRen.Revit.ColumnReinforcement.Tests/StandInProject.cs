using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

namespace SolleRen.Revit.ColumnReinforcement.Tests
{
    /// <summary>
    /// Stand-in projects for the tests: a document with what the commands look for, built with the
    /// stand-in's own API, and a capture of what the commands show (TaskDialogs print themselves).
    /// </summary>
    internal static class StandInProject
    {
        public const double Mm = 1.0 / 304.8;

        public static Document Document => StandIn.NewUIApplication().ActiveUIDocument.Document;

        /// <summary>A new active document; with shapes, bar types and a precast column family as asked.</summary>
        public static UIApplication Open(bool rebarShapes = true, bool concreteColumns = true)
        {
            var document = StandIn.NewDocument("Test");
            var level = StandIn.AddLevel(document, "Level 1", 0.0);
            if (rebarShapes)
            {
                StandIn.AddRebarShape(document, "M_00", RebarStyle.Standard);
                StandIn.AddRebarShape(document, "M_T1", RebarStyle.StirrupTie);
            }

            StandIn.AddRebarBarType(document, "10M", 10 * Mm, 60 * Mm, 40 * Mm);
            StandIn.AddRebarBarType(document, "16M", 16 * Mm, 96 * Mm, 64 * Mm);
            StandIn.AddRebarHookType(document, "Stirrup/Tie - 135 deg.", RebarStyle.StirrupTie);
            StandIn.AddRebarCoverType(document, "Cover 30 mm", 30 * Mm);
            var material = concreteColumns ? StructuralMaterialType.PrecastConcrete : StructuralMaterialType.Steel;
            var family = StandIn.AddFamily(document, "Precast-Rectangular Column", BuiltInCategory.OST_StructuralColumns, material);
            var type = StandIn.AddFamilySymbol(family, "400 x 400mm", StandIn.RectangleProfile(400 * Mm, 400 * Mm),
                new Dictionary<string, double> { { "b", 400 * Mm }, { "h", 400 * Mm } });
            StandIn.AddColumn(type, XYZ.Zero, 3000 * Mm, level);
            return StandIn.NewUIApplication();
        }

        /// <summary>Runs the action and returns what it printed (the dialogs it showed).</summary>
        public static string Shown(Action action)
        {
            var previous = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(previous);
                TaskDialog.ClearAnswers();
            }

            return output.ToString();
        }
    }
}
