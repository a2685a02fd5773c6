using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using SolleRen.CompoundStructureExtensions.Classes;

namespace SolleRen.CompoundStructureExtensions.Utilities
{
    public static class HostObjectProfileUtilities
    {
        /// <summary>
        /// The layers of a host object or of a host type, from the exterior to the interior. For a wall the centre
        /// curve of each layer is its location line moved along the wall's orientation, taking the location line as
        /// the wall's centre line. A wall without a compound structure (a curtain wall) gives one layer of its full
        /// width with the dummy curtain wall material id; any other element gives no layers.
        /// </summary>
        public static List<CompoundStructureLayerInfo> GetAllLayers(Element element)
        {
            var result = new List<CompoundStructureLayerInfo>();
            if (element == null) return result;

            var hostType = element as HostObjAttributes ?? element.Document?.GetElement(element.GetTypeId()) as HostObjAttributes;
            var structure = hostType?.GetCompoundStructure();
            var wall = element as Wall;
            var locationCurve = (element.Location as LocationCurve)?.Curve;

            if (structure == null)
            {
                if (wall != null)
                {
                    var layer = new CompoundStructureLayer(wall.Width, MaterialFunctionAssignment.Structure,
                        CompoundStructureLayerInfo.DummyCurtainWallLayerMaterialId);
                    result.Add(new CompoundStructureLayerInfo(layer, 0, true, locationCurve));
                }
                return result;
            }

            var layers = structure.GetLayers();
            double width = structure.GetWidth();
            double before = 0;
            for (int i = 0; i < layers.Count; i++)
            {
                Curve centerCurve = null;
                if (wall != null && locationCurve != null)
                {
                    double offset = width / 2 - (before + layers[i].Width / 2);
                    centerCurve = locationCurve.CreateTransformed(Transform.CreateTranslation(wall.Orientation * offset));
                }
                bool inCore = i >= structure.GetFirstCoreLayerIndex() && i <= structure.GetLastCoreLayerIndex();
                result.Add(new CompoundStructureLayerInfo(layers[i], i, inCore, centerCurve));
                before += layers[i].Width;
            }
            return result;
        }

        /// <summary>
        /// The layers of a host object (see GetAllLayers).
        /// </summary>
        public static List<CompoundStructureLayerInfo> GetAllLayersOfElement(this Element element)
        {
            return GetAllLayers(element);
        }

        /// <summary>
        /// Gives each part to the layer whose centre curve lies nearest to the centre of the part's solid, measured
        /// square to direction (so the height along direction does not count). Only layers that get parts are
        /// returned, in the order of the layers.
        /// </summary>
        public static List<Tuple<CompoundStructureLayerInfo, List<Element>>> BindLayersWithParts(
            this List<CompoundStructureLayerInfo> layers, List<Part> parts, XYZ direction)
        {
            var bound = layers.Select(x => Tuple.Create(x, new List<Element>())).ToList();
            var up = direction.Normalize();
            foreach (var part in parts)
            {
                var centroid = GetSolids(part).OrderBy(x => x.Volume).LastOrDefault()?.ComputeCentroid();
                if (centroid == null) continue;

                var nearest = bound.Where(x => x.Item1.CenterCurve != null)
                    .OrderBy(x => GetDistanceSquareTo(x.Item1.CenterCurve, centroid, up))
                    .FirstOrDefault();
                nearest?.Item2.Add(part);
            }
            return bound.Where(x => x.Item2.Count != 0).ToList();
        }

        private static double GetDistanceSquareTo(Curve curve, XYZ point, XYZ up)
        {
            var start = curve.GetEndPoint(0);
            var along = (curve.GetEndPoint(1) - start).Normalize();
            var toPoint = point - start;
            var rest = toPoint - along * toPoint.DotProduct(along);
            return (rest - up * rest.DotProduct(up)).GetLength();
        }

        private static List<Solid> GetSolids(Element element)
        {
            var solids = new List<Solid>();
            var geometry = element.get_Geometry(new Options());
            if (geometry == null) return solids;
            foreach (GeometryObject geometryObject in geometry)
            {
                if (geometryObject is Solid solid && solid.Volume > 0)
                {
                    solids.Add(solid);
                }
            }
            return solids;
        }
    }
}
