using Autodesk.Revit.DB;
using SolleRen.CompoundStructureExtensions.Classes;
using SolleRen.Revit.FramingExtensions4D.NewFolder;

namespace SolleRen.Revit.FramingExtensions4D.Frame.Layers
{
    /// <summary>
    /// One layer of a host type as a row of settings: its index (0 is the exterior layer), function,
    /// material and thickness. Serialized with XmlSerializer, so the read/write properties are
    /// what is saved.
    /// </summary>
    public class HostObjectLayerVm : ICompoundStructureLayerRow
    {
        /// <summary>
        /// The layer's index in the structure (0 is the exterior layer).
        /// </summary>
        public int Number { get; set; }

        /// <summary>
        /// The name of the layer's function, e.g. "Structure".
        /// </summary>
        public string Function { get; set; }

        /// <summary>
        /// The name of the layer's material, "by Category" when it has none.
        /// </summary>
        public string Material { get; set; }

        public bool IsInCoreBoundary { get; set; }

        /// <summary>
        /// The layer's thickness in feet.
        /// </summary>
        public double LayerThicknes { get; set; }

        public PersistableMaterial PersistedMaterial { get; set; }

        public HostObjectLayerVm()
        {

        }

        public HostObjectLayerVm(CompoundStructureLayerInfo csl, Material material)
        {
            Init(csl, material);
        }

        public void Init(CompoundStructureLayerInfo csl, Material material)
        {
            Number = csl.LayerIndexByLayer;
            Function = csl.Layer.Function.ToString();
            Material = material != null ? material.Name : "by Category";
            IsInCoreBoundary = csl.IsInCoreBoundary;
            if (material != null)
            {
                PersistedMaterial = new PersistableMaterial(material);
            }
        }

        public void InitThickness(Document doc, CompoundStructureLayerInfo csl)
        {
            LayerThicknes = csl.Layer.Width;
        }
    }
}
