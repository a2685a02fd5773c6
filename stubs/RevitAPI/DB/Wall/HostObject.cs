// Stand-in for Revit's API: host objects (walls, floors, roofs) and their types, which hold a compound structure.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class HostObject : Element
    {
        /// <summary>
        /// The family instances (doors, windows, ...) placed in this host. The stand-in has no rectangular openings
        /// or embedded walls, so the flags change nothing.
        /// </summary>
        public IList<ElementId> FindInserts(bool addRectOpenings, bool includeShadows, bool includeEmbeddedWalls, bool includeSharedEmbeddedInserts)
        {
            if (Document == null) return new List<ElementId>();
            return Document.Elements.OfType<FamilyInstance>().Where(i => i.HostId == Id).Select(i => i.Id).ToList();
        }
    }

    public partial class HostObjAttributes : ElementType
    {
        /// <summary>Immutable once set: the type keeps its own copy and hands out copies.</summary>
        private CompoundStructure _compoundStructure;

        /// <summary>A copy of the type's layers, or null for a type without layers (a curtain wall type).</summary>
        public CompoundStructure GetCompoundStructure() => _compoundStructure?.Copy();

        public void SetCompoundStructure(CompoundStructure structure)
        {
            Document?.EnsureModifiable();
            _compoundStructure = structure?.Copy();
        }
    }

    public partial class WallType : HostObjAttributes
    {
        /// <summary>The sum of the layer widths (0 for a type without layers).</summary>
        public double Width => GetCompoundStructure()?.GetWidth() ?? 0.0;
    }

    public partial class RoofType : HostObjAttributes
    {
        internal RoofType(string name, CompoundStructure structure)
        {
            Name = name;
            BuiltInCategoryOfElement = BuiltInCategory.OST_Roofs;
            SetCompoundStructure(structure);
        }
    }
}
