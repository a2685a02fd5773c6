using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using SolleRen.Revit.FramingExtensions4D.Forms.SmartDetails.VM.Rules;
using Location = SolleRen.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop.Location;
using SolleRen.Revit.InsertExtensions.Model.Base;
using SolleRen.Revit.InsertExtensions.Model.DataObjects;
using SolleRen.Revit.InsertExtensions.Model.Detailers;
using SolleRen.Revit.InsertExtensions.Model.Types;

namespace SolleRen.Revit.InsertExtensions.Intersections.Finders
{
    /// <summary>
    /// Finds joints in plan from the location lines of the host and of the elements of the rule's categories. Two
    /// lines meet when a point of one lies within half the sum of both widths of the other; parallel elements never
    /// form a joint.
    /// </summary>
    public class LocationLineConnectionFinder : IConnectionFinder
    {
        private const double Epsilon = 1.0e-6;
        private readonly ElementHost _host;
        private readonly SDRule _rule;
        private readonly ConnectionDirection _direction;

        public LocationLineConnectionFinder(ElementHost host, SDRule rule, ConnectionDirection direction)
        {
            _host = host;
            _rule = rule;
            _direction = direction;
        }

        public IEnumerable<ConnectionData> GetConnectedElements(ConnectionDirection direction)
        {
            var result = new List<ConnectionData>();
            var hostLine = _host?.LocationCurve;
            if (hostLine == null) return result;

            foreach (var other in GetCandidates())
            {
                var otherLine = (other.Location as LocationCurve)?.Curve;
                if (otherLine == null || AreParallel(hostLine, otherLine)) continue;
                double tolerance = GetTolerance(other);
                for (int end = 0; end < 2; end++)
                {
                    var point = otherLine.GetEndPoint(end);
                    int hostEnd = GetNearestEnd(hostLine, point);
                    bool atHostEnd = GetPlanDistance(point, hostLine.GetEndPoint(hostEnd)) <= tolerance;
                    bool onHost = GetPlanDistance(hostLine, point) <= tolerance;
                    bool wanted = direction == ConnectionDirection.HorizontalMiddle ? onHost && !atHostEnd : atHostEnd;
                    if (!wanted) continue;

                    result.Add(new ConnectionData
                    {
                        ConnectToElementId = other.Id.Value,
                        ConnectionDirection = direction == ConnectionDirection.HorizontalMiddle
                            ? Location.HorizontalMiddle
                            : hostEnd == 0 ? Location.HorizontalStart : Location.HorizontalEnd,
                        ConnectedEndIndex = hostEnd,
                        OtherConnectedElementEndIndex = end,
                        ConnectedElementDirectionFromConnection = GetPlanDirection(point, otherLine.GetEndPoint(1 - end))
                    });
                }
            }
            return result;
        }

        public IEnumerable<EndConnectionData> GetConnectionEnds(ConnectionDirection direction)
        {
            var result = new List<EndConnectionData>();
            var hostLine = _host?.LocationCurve;
            if (hostLine == null) return result;

            foreach (var other in GetCandidates())
            {
                var otherLine = (other.Location as LocationCurve)?.Curve;
                if (otherLine == null || AreParallel(hostLine, otherLine)) continue;
                double tolerance = GetTolerance(other);
                for (int end = 0; end < 2; end++)
                {
                    var point = hostLine.GetEndPoint(end);
                    if (GetPlanDistance(otherLine, point) > tolerance) continue;
                    bool atOtherEnd = GetPlanDistance(point, otherLine.GetEndPoint(GetNearestEnd(otherLine, point))) <= tolerance;
                    bool middle = direction == ConnectionDirection.HorizontalMiddle || direction == ConnectionDirection.HorizontalBoth;
                    if (middle == atOtherEnd) continue;

                    result.Add(new EndConnectionData
                    {
                        ConnectToElementId = other.Id.Value,
                        ConnectedEndIndex = end,
                        DirectionFromIntersectionToConnectedElement = GetPlanDirection(hostLine.GetEndPoint(1 - end), point)
                    });
                }
            }
            return result;
        }

        /// <summary>
        /// The elements of the rule's categories in the document, the host left out.
        /// </summary>
        private List<Element> GetCandidates()
        {
            var doc = DetailSettings.doc ?? _host.Element.Document;
            var categories = _rule?.ConnTypeSettings?.Categories ?? new List<BuiltInCategory>();
            return new FilteredElementCollector(doc)
                .WhereElementIsNotElementType()
                .Where(x => x.Id != _host.Element.Id
                            && x.Category != null
                            && categories.Contains((BuiltInCategory)x.Category.Id.Value))
                .ToList();
        }

        private double GetTolerance(Element other)
        {
            return (_host.Width + ((other as Wall)?.Width ?? 0)) / 2 + Epsilon;
        }

        private static int GetNearestEnd(Curve curve, XYZ point)
        {
            return GetPlanDistance(point, curve.GetEndPoint(0)) <= GetPlanDistance(point, curve.GetEndPoint(1)) ? 0 : 1;
        }

        private static bool AreParallel(Curve first, Curve second)
        {
            var a = GetPlanDirection(first.GetEndPoint(0), first.GetEndPoint(1));
            var b = GetPlanDirection(second.GetEndPoint(0), second.GetEndPoint(1));
            return Math.Abs(a.CrossProduct(b).Z) < Epsilon;
        }

        private static XYZ GetPlanDirection(XYZ from, XYZ to)
        {
            return new XYZ(to.X - from.X, to.Y - from.Y, 0).Normalize();
        }

        private static double GetPlanDistance(XYZ first, XYZ second)
        {
            return new XYZ(first.X - second.X, first.Y - second.Y, 0).GetLength();
        }

        /// <summary>
        /// The distance in plan from the point to the bounded curve.
        /// </summary>
        private static double GetPlanDistance(Curve curve, XYZ point)
        {
            var onCurveLevel = new XYZ(point.X, point.Y, curve.GetEndPoint(0).Z);
            return curve.Project(onCurveLevel)?.XYZPoint is XYZ projected ? GetPlanDistance(projected, point) : double.MaxValue;
        }
    }
}
