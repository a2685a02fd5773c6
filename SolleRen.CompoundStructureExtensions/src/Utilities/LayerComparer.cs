using Autodesk.Revit.DB;
using SolleRen.CompoundStructureExtensions.Classes;

namespace SolleRen.CompoundStructureExtensions.Utilities
{
    public static class LayerComparer
    {
        /// <summary>
        /// Whether the saved row describes the layer: the same index, function and material name.
        /// </summary>
        public static bool IsEqual(Document doc, ICompoundStructureLayerRow layer, CompoundStructureLayerInfo csl)
        {
            if (layer == null || csl?.Layer == null)
            {
                return false;
            }
            string materialName = doc?.GetElement(csl.Layer.MaterialId)?.Name ?? "by Category";
            return layer.Number == csl.LayerIndexByLayer
                   && layer.Function == csl.Layer.Function.ToString()
                   && layer.Material == materialName;
        }
    }
}
