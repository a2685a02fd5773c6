using Autodesk.Revit.DB;

namespace SolleRen.CompoundStructureExtensions.Classes
{
    /// <summary>
    /// One layer of a host's compound structure: the layer itself, its index (0 is the exterior layer), whether it
    /// lies in the core and, for a wall instance, the wall's location line moved to the middle of the layer.
    /// </summary>
    public class CompoundStructureLayerInfo
    {
        /// <summary>
        /// The material id given to the single layer that stands for a wall without a compound structure (a curtain
        /// wall).
        /// </summary>
        public static readonly ElementId DummyCurtainWallLayerMaterialId = new ElementId(-2001L);

        /// <summary>
        /// The material id given to a layer that stands for layers outside the host's own structure.
        /// </summary>
        public static readonly ElementId DummyExternalLayersMaterialId = new ElementId(-2002L);

        public CompoundStructureLayer Layer { get; }
        public int LayerIndexByLayer { get; }
        public bool IsInCoreBoundary { get; }

        /// <summary>
        /// Null for a layer of a type, which has no location.
        /// </summary>
        public Curve CenterCurve { get; }

        public CompoundStructureLayerInfo(CompoundStructureLayer layer, int layerIndex, bool isInCoreBoundary, Curve centerCurve)
        {
            Layer = layer;
            LayerIndexByLayer = layerIndex;
            IsInCoreBoundary = isInCoreBoundary;
            CenterCurve = centerCurve;
        }

        public static bool IsDummyCurtainWallLayerMaterialId(ElementId materialId)
        {
            return materialId == DummyCurtainWallLayerMaterialId;
        }

        public static bool IsDummyExternalLayersMaterialId(ElementId materialId)
        {
            return materialId == DummyExternalLayersMaterialId;
        }
    }
}
