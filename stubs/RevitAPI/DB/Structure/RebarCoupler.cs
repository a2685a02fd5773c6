// Stand-in for Revit's API: rebar couplers, placed on the end of a bar (or joining the ends of two bars).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Structure
{
    /// <summary>Which end (0 start, 1 end) of which bar a coupler goes on.</summary>
    public partial class RebarReinforcementData : APIObject
    {
        private RebarReinforcementData(ElementId rebarId, int end)
        {
            RebarId = rebarId;
            End = end;
        }

        internal ElementId RebarId { get; }
        internal int End { get; }

        public static RebarReinforcementData Create(ElementId rebarId, int end)
        {
            if (rebarId == null) throw new ArgumentNullException(nameof(rebarId));
            if (end != 0 && end != 1) throw new ArgumentOutOfRangeException(nameof(end), "The end is 0 (start) or 1 (end).");
            return new RebarReinforcementData(rebarId, end);
        }
    }

    public partial class RebarCoupler : Element
    {
        private ElementId _firstRebarId;
        private ElementId _secondRebarId = ElementId.InvalidElementId;

        private RebarCoupler() { }

        /// <summary>
        /// Places a coupler of the type on the bar end (joining a second bar end when one is given). Returns null, with
        /// the reason in error, when it cannot.
        /// </summary>
        public static RebarCoupler Create(Document doc, ElementId typeId, RebarReinforcementData pFirstData,
            RebarReinforcementData pSecondData, out RebarCouplerError error)
        {
            if (doc == null) throw new ArgumentNullException(nameof(doc));
            if (typeId == null) throw new ArgumentNullException(nameof(typeId));
            if (pFirstData == null) throw new ArgumentNullException(nameof(pFirstData));
            doc.EnsureModifiable();
            var type = doc.GetElement(typeId) as ElementType;
            var first = doc.GetElement(pFirstData.RebarId) as Rebar;
            var second = pSecondData == null ? null : doc.GetElement(pSecondData.RebarId) as Rebar;
            if (type == null || type.Category?.Id != new ElementId(BuiltInCategory.OST_Coupler) || first == null || pSecondData != null && second == null)
            {
                error = RebarCouplerError.InvalidInputOrEngagement;
                return null;
            }
            var firstPoint = EndPoint(first, pFirstData.End);
            if (second != null)
            {
                var firstType = doc.GetElement(first.GetTypeId()) as RebarBarType;
                var secondType = doc.GetElement(second.GetTypeId()) as RebarBarType;
                if (Math.Abs(firstType.BarModelDiameter - secondType.BarModelDiameter) > Rebar.VertexTolerance)
                {
                    error = RebarCouplerError.InvalidDiameter;
                    return null;
                }
                if (EndPoint(second, pSecondData.End).DistanceTo(firstPoint) > Rebar.VertexTolerance)
                {
                    error = RebarCouplerError.BarsNotTouching;
                    return null;
                }
            }
            var coupler = new RebarCoupler
            {
                _firstRebarId = first.Id,
                _secondRebarId = second?.Id ?? ElementId.InvalidElementId,
            };
            coupler.BuiltInCategoryOfElement = BuiltInCategory.OST_Coupler;
            coupler.SetTypeIdInternal(typeId);
            doc.AddElement(coupler);
            error = RebarCouplerError.ValidationSuccessfuly;
            return coupler;
        }

        internal override IEnumerable<ElementId> GetOwnerIds()
        {
            yield return _firstRebarId;
            if (_secondRebarId != ElementId.InvalidElementId) yield return _secondRebarId;
            yield return GetTypeId();
        }

        private static XYZ EndPoint(Rebar rebar, int end)
        {
            var curves = rebar.GetCenterlineCurves(false, true, true, MultiplanarOption.IncludeOnlyPlanarCurves, 0);
            return end == 0 ? curves.First().GetEndPoint(0) : curves.Last().GetEndPoint(1);
        }
    }
}
