// Stand-in for Revit's API: compound structures of host types (the layers of walls, floors and roofs).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum MaterialFunctionAssignment
    {
        None = 0,
        Structure = 1,
        Substrate = 2,
        Insulation = 3,
        Finish1 = 4,
        Finish2 = 5,
        Membrane = 100,
        StructuralDeck = 200,
    }

    public partial class CompoundStructureLayer : APIObject
    {
        public CompoundStructureLayer() { }

        public CompoundStructureLayer(double width, MaterialFunctionAssignment function, ElementId materialId)
        {
            Width = width;
            Function = function;
            MaterialId = materialId ?? ElementId.InvalidElementId;
        }

        public double Width { get; set; }

        public MaterialFunctionAssignment Function { get; set; }

        public ElementId MaterialId { get; set; } = ElementId.InvalidElementId;

        /// <summary>The layer's index in the structure it was read from.</summary>
        public int LayerId { get; internal set; }

        internal CompoundStructureLayer Copy(int layerId) =>
            new CompoundStructureLayer(Width, Function, MaterialId) { LayerId = layerId };
    }

    /// <summary>
    /// The layers of a host type from the exterior to the interior. A type hands out copies, so changing one changes
    /// the type only through HostObjAttributes.SetCompoundStructure. Every layer is in the core.
    /// </summary>
    public partial class CompoundStructure : APIObject
    {
        private readonly List<CompoundStructureLayer> _layers = new List<CompoundStructureLayer>();

        private CompoundStructure(IEnumerable<CompoundStructureLayer> layers)
        {
            SetLayers(layers.ToList());
        }

        public int LayerCount => _layers.Count;

        public IList<CompoundStructureLayer> GetLayers() => _layers.Select((l, i) => l.Copy(i)).ToList();

        public void SetLayers(IList<CompoundStructureLayer> layers)
        {
            if (layers == null) throw new ArgumentNullException(nameof(layers));
            if (layers.Any(l => l == null || l.Width < 0))
                throw new ArgumentException("Every layer needs a width of at least zero.", nameof(layers));
            _layers.Clear();
            _layers.AddRange(layers.Select((l, i) => l.Copy(i)));
        }

        public double GetWidth() => _layers.Sum(l => l.Width);

        public int GetFirstCoreLayerIndex() => 0;

        public int GetLastCoreLayerIndex() => _layers.Count - 1;

        internal CompoundStructure Copy() => new CompoundStructure(_layers);
    }
}
