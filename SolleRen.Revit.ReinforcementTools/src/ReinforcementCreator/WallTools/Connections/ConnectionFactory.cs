/*
 * Collects how one wall's reinforcement layer meets its neighbouring walls and stores the results
 * in ConnectionsInfo. The constructor builds a connection finder around the wall and uses the
 * owner value to decide which searches run: corner joins, butt ends, or, for a T connection, both
 * middle joins and end joins. Each Get…ConnectionInfo method builds a WallDataCollector for every
 * neighbour and drops neighbours whose gap exceeds the search distance. For each remaining
 * neighbour it turns the wall's direction to a chosen side, picks a rebar end point, projects that
 * point onto a wall face and records a WallConnectionInfo. The gap helpers and the butt check are
 * private and are only called by these methods.
 */
using SolleRen.Revit.FramingExtensions4D.Forms.SmartDetails.VM.Rules;
using SolleRen.Revit.FramingExtensions4D.Forms.SmartDetails.VM.Tabs;
using SolleRen.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop;
using SolleRen.Revit.InsertExtensions;
using SolleRen.Revit.InsertExtensions.Intersections;
using SolleRen.Revit.InsertExtensions.Intersections.Factories;
using SolleRen.Revit.InsertExtensions.Intersections.Finders;
using SolleRen.Revit.InsertExtensions.Model.Base;
using SolleRen.Revit.InsertExtensions.Model.DataObjects;
using SolleRen.Revit.InsertExtensions.Model.Detailers;
using SolleRen.Revit.InsertExtensions.Model.Types;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SolleRen.Utilities;
using SolleRen.Utilities.Extensions;
using SolleRen.GeometryAnalyzer;
using SolleRen.Geometry;
using Autodesk.Revit.DB.Structure;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.WallTools.Connections
{
    /// <summary>
    /// All work happens in the constructor, so a new instance is needed for each wall, layer setup
    /// or owner value.
    /// </summary>
    public class ConnectionFactory
    {
        Autodesk.Revit.DB.Document _doc;
        HostObjectLayerConfigVM _layerInfo;
        /// <summary>
        /// When zero, the gap filter is off and every found connection is kept; otherwise a
        /// neighbour is skipped when its gap is larger than this value.
        /// </summary>
        double _searchDistance;
        /// <summary>
        /// Selects which connection searches the constructor runs; any other value leaves
        /// ConnectionsInfo empty.
        /// </summary>
        OwnerProperty _owner;
        /// <summary>
        /// Filled only by the constructor, in search order; a neighbour found by two searches can
        /// appear twice.
        /// </summary>
        public List<WallConnectionInfo> ConnectionsInfo { get; } = new List<WallConnectionInfo>();
        /// <summary>
        /// The element's document is kept so that neighbour ids returned by the finder can be
        /// turned into elements in the helper methods.
        /// </summary>
        public ConnectionFactory(Autodesk.Revit.DB.Element element, HostObjectLayerConfigVM layerInfo, WallDataCollector elementData, OwnerProperty owner, double searchDistance, bool removeInserts = false)
        {
            _doc = element.Document;
            _layerInfo = layerInfo;
            _searchDistance = searchDistance;
            _owner = owner;
            // Static shared state: the document is assigned here before the finder is created, and
            // the assignment replaces any document set by an earlier instance.
            DetailSettings.doc = _doc;
            // The rule limits the finder to walls and stacked walls and carries an L angle join
            // type. The finder factory needs these settings to build the finder.
            var settings = new SDRule()
            {
                ConnTypeSettings = new ConnTypeSettings()
                {
                    ConnectionType = ConnectionType.LAngleJoin,
                    ConnectionDirection = ConnectionDirection.HorizontalStart,
                    DisplayName = "L",
                    Categories = new List<Autodesk.Revit.DB.BuiltInCategory>() {
                            Autodesk.Revit.DB.BuiltInCategory.OST_Walls,
                            Autodesk.Revit.DB.BuiltInCategory.OST_StackedWalls
                        }
                },
            };
            // One finder serves every search below; each query passes its own direction.
            IConnectionFinder connectionFinder = new ConnectionFinderFactory(SolleRen.Revit.InsertExtensions.Model.Base.ElementHost.GetObjectHost(element), settings).Create(ConnectionDirection.HorizontalStart);
            if (_owner == OwnerProperty.LOuter ||
                _owner == OwnerProperty.LInner)
            {
                // Corner neighbours are taken at the wall's horizontal end only. Inside
                // GetLConnectionInfo, each result's own ConnectionDirection decides between LOuter
                // and LInner.
                List<ConnectionData> connectedElements = connectionFinder.GetConnectedElements(ConnectionDirection.HorizontalEnd).ToList();
                GetLConnectionInfo(connectedElements,
                    elementData,
                    element,
                    removeInserts);
            }
            if (_owner == OwnerProperty.BOuter ||
                _owner == OwnerProperty.BInner)
            {
                // Butt candidates are ends of the wall at its horizontal start.
                // GetLButtConnectionInfo keeps only those that pass CheckIfConnectionIsButt.
                List<EndConnectionData> lButtConnections = connectionFinder.GetConnectionEnds(ConnectionDirection.HorizontalStart)
                    .ToList();
                GetLButtConnectionInfo(lButtConnections,
                    elementData,
                    removeInserts);
            }
            if (_owner == OwnerProperty.TConnection)
            {
                // A T owner runs two searches: walls joined along the middle of this wall become
                // TConnection entries, and walls at either end become TEndConnection entries.
                List<ConnectionData> connectedElements = connectionFinder.GetConnectedElements(ConnectionDirection.HorizontalMiddle).ToList();
                GetTConnectionInfo(connectedElements,
                    elementData,
                    element,
                    removeInserts);
                List<EndConnectionData> lButtConnections = connectionFinder.GetConnectionEnds(ConnectionDirection.HorizontalBoth)
                    .ToList();
                GetTButtConnectionInfo(lButtConnections,
                    elementData,
                    removeInserts);
            }
        }

        /// <summary>
        /// For each corner neighbour, the rebar end is taken from the neighbour's rebar curves and
        /// projected onto the face of this wall that points toward the neighbour.
        /// </summary>
        private void GetLConnectionInfo(List<ConnectionData> connectedElements, WallDataCollector elementData, Autodesk.Revit.DB.Element mainElement, bool removeInserts = false)
        {
            // An empty list returns before any WallDataCollector is built.
            if (connectedElements.Count == 0) { return; }
            foreach (var data in connectedElements)
            {
                // The neighbour is always read on its external layer side, with the same layer
                // config and insert option as the main wall.
                WallDataCollector connectedElementData = new WallDataCollector(_doc.GetElement(ElementIdWrapper.Create(data.ConnectToElementId)), _layerInfo, LayerSideName.External, removeInserts);
                double connectionGap = GetConnectionGap(data, elementData, connectedElementData);
                // Worked example: searchDistance 0.1 and gap 0.15 gives a skip; gap 0.1 or
                // searchDistance 0 keeps the neighbour.
                if (!_searchDistance.IsZero() && !(connectionGap.IsLessOrEqual(_searchDistance))) { continue; }
                double width = connectedElementData.GetLayerWidth();
                var direction = connectedElementData.HorizontalDirection;
                WallConnectionInfo connectionInfo = new WallConnectionInfo();
                // For a start join the neighbour's direction is flipped if it points to the wall
                // normal's side, so it ends up away from that side. For an end join the test is
                // made against the negated normal. Any other location sets neither a flip nor a
                // type, so ConnectionType keeps its default value.
                if (data.ConnectionDirection ==  SolleRen.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop.Location.HorizontalStart)
                {
                    if (VectorUtils.IsVectorPointingToSide(direction, elementData.WallNormal))
                    {
                        direction = direction.Negate();
                    }
                    connectionInfo.ConnectionType = WallConnectionType.LOuter;
                }
                else if (data.ConnectionDirection == SolleRen.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop.Location.HorizontalEnd)
                {
                    if (VectorUtils.IsVectorPointingToSide(direction, elementData.WallNormal.Negate()))
                    {
                        direction = direction.Negate();
                    }
                    connectionInfo.ConnectionType = WallConnectionType.LInner;
                }
                // The perimeter is taken at half the layer width, which is the mid-plane of the
                // neighbour's layer, and its rebar curves are built from that perimeter.
                var perimeter = connectedElementData.GetPerimeterProfileOnPlane(width / 2);
                var rebarCurves = connectedElementData.GetRebarCurves(perimeter.ToList());
                // The neighbour's end at the joint picks the rebar side: end index 0 uses
                // EndPointLeft and 1 uses EndPointRight.
                var side = data.OtherConnectedElementEndIndex == 0 ? PositionName.EndPointLeft : PositionName.EndPointRight;
                // Takes the longest curve on that side. Last() throws if no curve has that side,
                // and the exception is not caught here.
                var curve = rebarCurves.FindAll(x => x.Side == side).OrderBy(y => y.Curve.Length).Last();
                // The end point opposite the index is used. With OtherConnectedElementEndIndex 0,
                // GetEndPoint(1) of the chosen curve is taken.
                var connectionPoint = data.OtherConnectedElementEndIndex == 0 ? curve.Curve.GetEndPoint(1) : curve.Curve.GetEndPoint(0);
                // The cast below is used without a null check, so the biggest face found here must
                // be planar.
                var face = FaceUtils.GetBiggestFaceByPointingToSide(mainElement, data.ConnectedElementDirectionFromConnection);
                var origin = (face as Autodesk.Revit.DB.PlanarFace).Origin;
                var xVec = (face as Autodesk.Revit.DB.PlanarFace).XVector;
                var yVec = (face as Autodesk.Revit.DB.PlanarFace).YVector;
                // The plane is rebuilt from the face's origin and in-plane axes; the point dropped
                // onto it becomes ConnectedElementEndPointOnMainFace.
                var onPlanePoint = ProjectionUtils.PointProjectionOnPlane(Autodesk.Revit.DB.Plane.CreateByOriginAndBasis(origin, xVec, yVec), connectionPoint);
                connectionInfo.ConnectedElementId = data.ConnectToElementId;
                connectionInfo.ConnectedElementDirection = direction;
                connectionInfo.ConnectedElementDirectionFromConnection = data.ConnectedElementDirectionFromConnection;
                connectionInfo.ConnectedElementEndPointOnMainFace = onPlanePoint;
                connectionInfo.ConnectedEndIndex = data.ConnectedEndIndex;
                connectionInfo.ConnectedElementWidth = width;
                ConnectionsInfo.Add(connectionInfo);
            }
        }

        /// <summary>
        /// Butt joins are the reverse of corner joins: the rebar point comes from this wall's own
        /// curves, and it is projected onto a face of the neighbour.
        /// </summary>
        private void GetLButtConnectionInfo(List<EndConnectionData> lButtConnections, WallDataCollector elementData, bool removeInserts = false)
        {
            if (lButtConnections.Count == 0) { return; }
            foreach (var data in lButtConnections)
            {
                var connectedElement = _doc.GetElement(ElementIdWrapper.Create(data.ConnectToElementId));
                WallDataCollector connectedElementData = new WallDataCollector(connectedElement, _layerInfo, LayerSideName.External, removeInserts);
                // A neighbour that fails the butt test is skipped before the gap is measured.
                if (CheckIfConnectionIsButt(data, elementData, connectedElementData))
                {
                    double connectionGap = GetEndConnectionGap(data, elementData, connectedElementData);
                    if (!_searchDistance.IsZero() && !(connectionGap.IsLessOrEqual(_searchDistance))) { continue; }
                    double width = connectedElementData.GetLayerWidth();
                    var direction = connectedElementData.HorizontalDirection;
                    // ConnectedEndIndex selects the end of this wall's layer centre curve. The
                    // vector from that end to the middle of the neighbour's centre curve shows
                    // which side of this wall the neighbour lies on.
                    var point = elementData.GetLayerCenterCurve().GetEndPoint(data.ConnectedEndIndex);
                    var middle = CurveUtils.GetMiddlePointOfCurve(connectedElementData.GetLayerCenterCurve());
                    var vector = VectorUtils.GetVector(point, middle);
                    WallConnectionInfo connectionInfo = new WallConnectionInfo();
                    // If the neighbour lies on the wall normal's side, the entry is BInner and the
                    // direction is flipped away from the negated normal. Otherwise it is BOuter
                    // and the direction is flipped away from the normal.
                    // ConnectedElementDirectionFromConnection is not filled for these entries.
                    if (VectorUtils.IsVectorPointingToSide(vector, elementData.WallNormal))
                    {
                        connectionInfo.ConnectionType = WallConnectionType.BInner;
                        if (VectorUtils.IsVectorPointingToSide(direction, elementData.WallNormal.Negate()))
                        {
                            direction = direction.Negate();
                        }
                    }
                    else
                    {
                        connectionInfo.ConnectionType = WallConnectionType.BOuter;
                        if (VectorUtils.IsVectorPointingToSide(direction, elementData.WallNormal))
                        {
                            direction = direction.Negate();
                        }
                    }
                    // The perimeter at half this wall's layer width gives this wall's rebar
                    // curves, so the side and end point follow this wall's ConnectedEndIndex
                    // rather than the neighbour's.
                    var perimeter = elementData.GetPerimeterProfileOnPlane(elementData.GetLayerWidth() / 2);
                    var rebarCurves = elementData.GetRebarCurves(perimeter.ToList());
                    var side = data.ConnectedEndIndex == 0 ? PositionName.EndPointLeft : PositionName.EndPointRight;
                    var curve = rebarCurves.FindAll(x => x.Side == side).OrderBy(y => y.Curve.Length).Last();
                    var connectionPoint = data.ConnectedEndIndex == 0 ? curve.Curve.GetEndPoint(1) : curve.Curve.GetEndPoint(0);
                    // The face chosen on the neighbour faces back toward the intersection, because
                    // the stored direction is negated.
                    var face = FaceUtils.GetBiggestFaceByPointingToSide(connectedElement, data.DirectionFromIntersectionToConnectedElement.Negate());
                    var origin = (face as Autodesk.Revit.DB.PlanarFace).Origin;
                    var xVec = (face as Autodesk.Revit.DB.PlanarFace).XVector;
                    var yVec = (face as Autodesk.Revit.DB.PlanarFace).YVector;
                    var onPlanePoint = ProjectionUtils.PointProjectionOnPlane(Autodesk.Revit.DB.Plane.CreateByOriginAndBasis(origin, xVec, yVec), connectionPoint);
                    connectionInfo.ConnectedElementId = data.ConnectToElementId;
                    connectionInfo.ConnectedElementDirection = direction;
                    connectionInfo.ConnectedElementEndPointOnMainFace = onPlanePoint;
                    connectionInfo.ConnectedEndIndex = data.ConnectedEndIndex;
                    connectionInfo.ConnectedElementWidth = width;
                    ConnectionsInfo.Add(connectionInfo);
                }
            }
        }

        /// <summary>
        /// Same steps as the start-join branch of GetLConnectionInfo, but the neighbour's direction
        /// is never flipped and the type is always TConnection.
        /// </summary>
        private void GetTConnectionInfo(List<ConnectionData> connectedElements, WallDataCollector elementData, Autodesk.Revit.DB.Element mainElement, bool removeInserts = false)
        {
            if (connectedElements.Count == 0) { return; }
            foreach (var data in connectedElements)
            {
                var connectedElement = _doc.GetElement(ElementIdWrapper.Create(data.ConnectToElementId));
                WallDataCollector connectedElementData = new WallDataCollector(connectedElement, _layerInfo, LayerSideName.External, removeInserts);
                double connectionGap = GetConnectionGap(data, elementData, connectedElementData);
                if (!_searchDistance.IsZero() && !(connectionGap.IsLessOrEqual(_searchDistance))) { continue; }
                double width = connectedElementData.GetLayerWidth();
                var direction = connectedElementData.HorizontalDirection;
                var perimeter = connectedElementData.GetPerimeterProfileOnPlane(width / 2);
                var rebarCurves = connectedElementData.GetRebarCurves(perimeter.ToList());
                // As in the corner case, the neighbour's end index selects the rebar side, and the
                // opposite end of the longest curve on that side is projected.
                var side = data.OtherConnectedElementEndIndex == 0 ? PositionName.EndPointLeft : PositionName.EndPointRight;
                var curve = rebarCurves.FindAll(x => x.Side == side).OrderBy(y => y.Curve.Length).Last();
                var connectionPoint = data.OtherConnectedElementEndIndex == 0 ? curve.Curve.GetEndPoint(1) : curve.Curve.GetEndPoint(0);
                var face = FaceUtils.GetBiggestFaceByPointingToSide(mainElement, data.ConnectedElementDirectionFromConnection);
                var origin = (face as Autodesk.Revit.DB.PlanarFace).Origin;
                var xVec = (face as Autodesk.Revit.DB.PlanarFace).XVector;
                var yVec = (face as Autodesk.Revit.DB.PlanarFace).YVector;
                var onPlanePoint = ProjectionUtils.PointProjectionOnPlane(Autodesk.Revit.DB.Plane.CreateByOriginAndBasis(origin, xVec, yVec), connectionPoint);
                WallConnectionInfo connectionInfo = new WallConnectionInfo();
                connectionInfo.ConnectionType = WallConnectionType.TConnection;
                connectionInfo.ConnectedElementId = data.ConnectToElementId;
                connectionInfo.ConnectedElementDirection = direction;
                connectionInfo.ConnectedElementDirectionFromConnection = data.ConnectedElementDirectionFromConnection;
                connectionInfo.ConnectedElementEndPointOnMainFace = onPlanePoint;
                connectionInfo.ConnectedEndIndex = data.ConnectedEndIndex;
                connectionInfo.ConnectedElementWidth = width;
                ConnectionsInfo.Add(connectionInfo);
            }
        }

        /// <summary>
        /// Same steps as GetLButtConnectionInfo, but with no butt test and no side test. Every
        /// neighbour within the search distance is recorded as TEndConnection with its direction
        /// unchanged.
        /// </summary>
        private void GetTButtConnectionInfo(List<EndConnectionData> lButtConnections, WallDataCollector elementData, bool removeInserts = false)
        {
            if (lButtConnections.Count == 0) { return; }
            foreach (var data in lButtConnections)
            {
                var connectedElement = _doc.GetElement(ElementIdWrapper.Create(data.ConnectToElementId));
                WallDataCollector connectedElementData = new WallDataCollector(connectedElement, _layerInfo, LayerSideName.External, removeInserts);
                double connectionGap = GetEndConnectionGap(data, elementData, connectedElementData);
                if (!_searchDistance.IsZero() && !(connectionGap.IsLessOrEqual(_searchDistance))) { continue; }
                double width = connectedElementData.GetLayerWidth();
                var direction = connectedElementData.HorizontalDirection;
                //получение точек грани на которую надо найти проекцию
                var perimeter = elementData.GetPerimeterProfileOnPlane(elementData.GetLayerWidth() / 2);
                var rebarCurves = elementData.GetRebarCurves(perimeter.ToList());
                // This wall's end index chooses the rebar side. The point is then dropped onto the
                // neighbour face that looks back at the intersection.
                var side = data.ConnectedEndIndex == 0 ? PositionName.EndPointLeft : PositionName.EndPointRight;
                var curve = rebarCurves.FindAll(x => x.Side == side).OrderBy(y => y.Curve.Length).Last();
                var connectionPoint = data.ConnectedEndIndex == 0 ? curve.Curve.GetEndPoint(1) : curve.Curve.GetEndPoint(0);
                var face = FaceUtils.GetBiggestFaceByPointingToSide(connectedElement, data.DirectionFromIntersectionToConnectedElement.Negate());
                var origin = (face as Autodesk.Revit.DB.PlanarFace).Origin;
                var xVec = (face as Autodesk.Revit.DB.PlanarFace).XVector;
                var yVec = (face as Autodesk.Revit.DB.PlanarFace).YVector;
                var onPlanePoint = ProjectionUtils.PointProjectionOnPlane(Autodesk.Revit.DB.Plane.CreateByOriginAndBasis(origin, xVec, yVec), connectionPoint);
                WallConnectionInfo connectionInfo = new WallConnectionInfo();
                connectionInfo.ConnectionType = WallConnectionType.TEndConnection;
                connectionInfo.ConnectedElementId = data.ConnectToElementId;
                connectionInfo.ConnectedElementDirection = direction;
                connectionInfo.ConnectedElementEndPointOnMainFace = onPlanePoint;
                connectionInfo.ConnectedEndIndex = data.ConnectedEndIndex;
                connectionInfo.ConnectedElementWidth = width;
                ConnectionsInfo.Add(connectionInfo);
            }
        }

        /// <summary>
        /// The gap is the plan distance from the neighbour's joint end to this wall's location
        /// curve, minus half of this wall's full width. It is never negative.
        /// </summary>
        private double GetConnectionGap(ConnectionData data, WallDataCollector elementData, WallDataCollector connectedElementData) 
        {
            double gap = 0;
            try
            {
                var connectedElementLocationCurve = connectedElementData.GetLocationCurve();
                var connectionPoint = connectedElementLocationCurve.GetEndPoint(data.OtherConnectedElementEndIndex);
                var mainElementLocationCurve = elementData.GetLocationCurve();
                // Worked example: the joint end lies 0.35 from the curve and the full width is
                // 0.5, so the gap is 0.35 - 0.25 = 0.1. A joint end inside the wall gives a
                // negative value, which the next line raises to 0.
                gap = ProjectionUtils.GetPointProjected(mainElementLocationCurve, connectionPoint).Get2DDistance(connectionPoint) - elementData.GetAllWidth() / 2;
                gap = gap.IsMoreThenZero() ? gap : 0;
            }
            catch { }
            // Any exception is swallowed and returns 0, so the neighbour then counts as touching
            // and is kept by the filter.
            return gap;
        }
        /// <summary>
        /// Mirror of GetConnectionGap: this wall's end is measured against the neighbour's location
        /// curve, and half of the neighbour's full width is taken off.
        /// </summary>
        private double GetEndConnectionGap(EndConnectionData data, WallDataCollector elementData, WallDataCollector connectedElementData)
        {
            double gap = 0;
            try
            {
                var mainElementLocationCurve = elementData.GetLocationCurve();
                // If the location curve runs the same way as HorizontalDirection, the end index is
                // used as given; otherwise it is swapped, so Math.Abs(0 - 1) = 1 and Math.Abs(1 -
                // 1) = 0.
                int searchIndex = mainElementLocationCurve.GetVectorOfCurve().IsVectorsEqual(elementData.HorizontalDirection) ? data.ConnectedEndIndex : Math.Abs(data.ConnectedEndIndex - 1);
                var connectionPoint = mainElementLocationCurve.GetEndPoint(searchIndex);
                var connectedElementLocationCurve = connectedElementData.GetLocationCurve();
                // Same clamping and swallowed-exception behaviour as GetConnectionGap: a negative
                // distance or an error gives 0.
                gap = ProjectionUtils.GetPointProjected(connectedElementLocationCurve, connectionPoint).Get2DDistance(connectionPoint) - connectedElementData.GetAllWidth() / 2;
                gap = gap.IsMoreThenZero() ? gap : 0;
            }
            catch { }
            return gap;
        }
        /// <summary>
        /// An end join counts as butt only when this wall's line, stretched past its ends, cuts the
        /// neighbour's exterior face.
        /// </summary>
        private bool CheckIfConnectionIsButt(EndConnectionData data, WallDataCollector elementData, WallDataCollector connectedElementData)
        {
            var mainElementLocationCurve = elementData.GetLocationCurve();
            // The curve's own length is passed for both arguments of LenthenCurve. This lets a
            // line that ends short of the neighbour still reach its face.
            mainElementLocationCurve = mainElementLocationCurve.LenthenCurve(mainElementLocationCurve.Length, mainElementLocationCurve.Length);
            var connectedElementExteriorLine = connectedElementData.GetWallExteriorLine();
            var connectedElementExteriorFace = connectedElementData.GetWallExteriorFace();
            var interPoints = mainElementLocationCurve.GetIntersections(connectedElementExteriorFace);
            // One intersection point is enough. With none, the caller skips the neighbour.
            return interPoints.Any();
        }
    }
}
