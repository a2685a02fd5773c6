using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace SolleRen.Geometry
{
    public static partial class SolidUtilities
    {
        /// <summary>
        /// The solids with volume of the element: its own and those of its geometry instances, in
        /// model coordinates, or with symbolGeometry those instances' solids as the family defines them.
        /// </summary>
        public static List<Solid> GetSolids(Element element, bool symbolGeometry)
        {
            var solids = new List<Solid>();
            var geometry = element.get_Geometry(new Options());
            if (geometry == null) return solids;
            foreach (var geometryObject in geometry)
            {
                if (geometryObject is Solid solid && solid.Volume > 0)
                {
                    solids.Add(solid);
                }
                else if (geometryObject is GeometryInstance instance)
                {
                    var instanceGeometry = symbolGeometry ? instance.SymbolGeometry : instance.GetInstanceGeometry();
                    solids.AddRange(instanceGeometry.OfType<Solid>().Where(x => x.Volume > 0));
                }
            }
            return solids;
        }

        /// <summary>
        /// The closed outline extruded along direction by distance.
        /// </summary>
        public static Solid GetInflatedSolid(List<Curve> curves, XYZ direction, double distance)
        {
            return GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop> { CurveLoop.Create(curves) }, direction, distance);
        }

        /// <summary>
        /// The outlines extruded along direction by distance: with withInnerLoops every loop (an outer
        /// outline with the holes inside it), otherwise only the longest loop.
        /// </summary>
        public static Solid GetInflatedSolid(List<List<Curve>> curves, XYZ direction, double distance, bool withInnerLoops = false)
        {
            var loops = curves.Select(x => CurveLoop.Create(x)).ToList();
            if (!withInnerLoops)
            {
                loops = new List<CurveLoop> { loops.OrderByDescending(x => x.GetExactLength()).First() };
            }
            return GeometryCreationUtilities.CreateExtrusionGeometry(loops, direction, distance);
        }
    }
}
