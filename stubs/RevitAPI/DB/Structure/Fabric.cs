// Stand-in for Revit's API: welded wire fabric (fabric areas, the sheets in them, and their types). The members
// that create and lay out fabric areas are the wall side's (FabricArea.Create and its settings).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Structure
{
    public partial class FabricArea : Element
    {
        private ElementId _hostId;

        internal FabricArea(Element host)
        {
            _hostId = host.Id;
            BuiltInCategoryOfElement = BuiltInCategory.OST_FabricAreas;
        }

        public ElementId HostId => _hostId;

        /// <summary>The sheets the area is covered with.</summary>
        public IList<ElementId> GetFabricSheetElementIds() =>
            Document?.Elements.OfType<FabricSheet>().Where(s => s.FabricAreaOwnerId == Id).Select(s => s.Id).ToList() ?? new List<ElementId>();

        internal override IEnumerable<ElementId> GetOwnerIds()
        {
            yield return _hostId;
        }
    }

    public partial class FabricSheet : Element
    {
        private ElementId _hostId;
        private ElementId _fabricAreaOwnerId;

        internal FabricSheet(Element host, FabricArea area)
        {
            _hostId = host.Id;
            _fabricAreaOwnerId = area?.Id ?? ElementId.InvalidElementId;
            BuiltInCategoryOfElement = BuiltInCategory.OST_FabricReinforcement;
        }

        public ElementId HostId => _hostId;

        public ElementId FabricAreaOwnerId => _fabricAreaOwnerId;

        internal override IEnumerable<ElementId> GetOwnerIds()
        {
            yield return _hostId;
            if (_fabricAreaOwnerId != ElementId.InvalidElementId) yield return _fabricAreaOwnerId;
        }
    }

    public partial class FabricAreaType : ElementType
    {
        internal FabricAreaType(string name)
        {
            Name = name;
            BuiltInCategoryOfElement = BuiltInCategory.OST_FabricAreas;
        }

        /// <summary>Adds a fabric area type with default settings to the document.</summary>
        public static ElementId CreateDefaultFabricAreaType(Document document)
        {
            if (document == null) throw new ArgumentNullException(nameof(document));
            var count = document.Elements.OfType<FabricAreaType>().Count();
            return document.AddElement(new FabricAreaType(count == 0 ? "Fabric Area 1" : "Fabric Area " + (count + 1))).Id;
        }
    }

    public partial class FabricSheetType : ElementType
    {
        private ElementId _majorDirectionWireType;
        private ElementId _minorDirectionWireType;

        public ElementId MajorDirectionWireType
        {
            get => _majorDirectionWireType;
            set
            {
                Document?.EnsureModifiable();
                _majorDirectionWireType = value;
            }
        }

        public ElementId MinorDirectionWireType
        {
            get => _minorDirectionWireType;
            set
            {
                Document?.EnsureModifiable();
                _minorDirectionWireType = value;
            }
        }
    }

    public partial class FabricWireType : ElementType
    {
        private double _wireDiameter;

        public double WireDiameter
        {
            get => _wireDiameter;
            set
            {
                Document?.EnsureModifiable();
                _wireDiameter = value;
            }
        }
    }
}
