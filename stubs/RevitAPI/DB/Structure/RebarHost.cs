// Stand-in for Revit's API: rebar hosts (elements that can hold reinforcement) and what they hold.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Element
    {
        /// <summary>Stand-in: whether the element can hold reinforcement; element classes that can override it.</summary>
        internal virtual bool CanHostRebar => false;
    }

    public partial class FamilyInstance
    {
        /// <summary>A family instance can hold rebar when its family says so ("Can Host Rebar", on for concrete families).</summary>
        internal override bool CanHostRebar => Symbol?.Family?.get_Parameter(BuiltInParameter.FAMILY_CAN_HOST_REBAR)?.AsInteger() == 1;
    }
}

namespace Autodesk.Revit.DB.Structure
{
    public partial class RebarHostData : APIObject
    {
        private readonly Element _host;

        private RebarHostData(Element host) { _host = host; }

        /// <summary>The host data of the element, or null when the element cannot hold rebar.</summary>
        public static RebarHostData GetRebarHostData(Element host)
        {
            if (host == null) throw new ArgumentNullException(nameof(host));
            return IsValidHost(host) ? new RebarHostData(host) : null;
        }

        public static bool IsValidHost(Element element) => element != null && element.IsValidObject && element.CanHostRebar;

        public bool IsValidHost() => IsValidHost(_host);

        /// <summary>The bars whose host is this element.</summary>
        public IList<Rebar> GetRebarsInHost() => Hosted<Rebar>(r => r.GetHostId());

        public IList<FabricArea> GetFabricAreasInHost() => Hosted<FabricArea>(f => f.HostId);

        private IList<T> Hosted<T>(Func<T, ElementId> hostOf) where T : Element =>
            _host.Document?.Elements.OfType<T>().Where(e => hostOf(e) == _host.Id).ToList() ?? new List<T>();
    }

    /// <summary>A bar of an area or path reinforcement system.</summary>
    public partial class RebarInSystem : Element
    {
        private ElementId _hostId;
        private ElementId _systemId;

        internal RebarInSystem(Element host, Element system)
        {
            _hostId = host.Id;
            _systemId = system.Id;
            BuiltInCategoryOfElement = BuiltInCategory.OST_Rebar;
        }

        public ElementId GetHostId() => _hostId;

        public ElementId SystemId => _systemId;

        internal override IEnumerable<ElementId> GetOwnerIds()
        {
            yield return _hostId;
            yield return _systemId;
        }
    }

    public partial class AreaReinforcement : Element
    {
        private ElementId _hostId;

        internal AreaReinforcement(Element host)
        {
            _hostId = host.Id;
            BuiltInCategoryOfElement = BuiltInCategory.OST_AreaRein;
        }

        public IList<ElementId> GetRebarInSystemIds() =>
            Document?.Elements.OfType<RebarInSystem>().Where(r => r.SystemId == Id).Select(r => r.Id).ToList() ?? new List<ElementId>();

        internal override IEnumerable<ElementId> GetOwnerIds()
        {
            yield return _hostId;
        }
    }

    public partial class PathReinforcement : Element
    {
        private ElementId _hostId;

        internal PathReinforcement(Element host)
        {
            _hostId = host.Id;
            BuiltInCategoryOfElement = BuiltInCategory.OST_PathRein;
        }

        public IList<ElementId> GetRebarInSystemIds() =>
            Document?.Elements.OfType<RebarInSystem>().Where(r => r.SystemId == Id).Select(r => r.Id).ToList() ?? new List<ElementId>();

        internal override IEnumerable<ElementId> GetOwnerIds()
        {
            yield return _hostId;
        }
    }
}
