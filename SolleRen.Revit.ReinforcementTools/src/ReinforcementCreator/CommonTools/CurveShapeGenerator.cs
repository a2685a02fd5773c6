using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using SolleRen.CollectionExtensions;
using SolleRen.CompoundStructureExtensions.Classes;
using SolleRen.CompoundStructureExtensions.Utilities;
using SolleRen.ElementExtentions;
using SolleRen.ElementUtils;
using SolleRen.Geometry;
using SolleRen.Geometry.DataClasses;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;
using SolleRen.Revit.ReinforcementTools.Services;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SolleRen.Utilities;
using SolleRen.GeometryAnalyzer.Analyzers;
using Autodesk.Revit.UI;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI.Selection;
using SolleRen.Wpf.Extensions;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using Autodesk.Revit.DB.Structure;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools
{
    /// <summary>
    /// Every member is static and works only on its arguments and on the Revit elements passed in.
    /// Results depend on call order only where a caller feeds one method's output, or a list it
    /// mutated, into the next.
    /// </summary>
    public static class CurveShapeGenerator
    {
        /// <summary>
        /// Converts degrees to radians (90 becomes π/2) and rotates originalDirectionCurve about an
        /// axis through the origin along vectorToRotateBy. Only the direction of the rotated curve
        /// is returned, so where the curve sits in space does not change the result.
        /// </summary>
        public static XYZ GetRotatedDirection(XYZ vectorToRotateBy, Curve originalDirectionCurve, double degrees)
        {
          var rotatedCurveDirection = Transform.CreateRotation(vectorToRotateBy, degrees * Math.PI / 180);
          return VectorUtils.GetVectorOfCurve(originalDirectionCurve.CreateTransformed(rotatedCurveDirection));

        }
        /// <summary>
        /// Returns one inner list per usable profile that has no Arc in its curves, holding the
        /// single chosen corner of that profile moved offsetDistance along offsetDirection.
        /// Profiles containing an arc give no entry. Each side value selects either the start of
        /// the first curve or the end of the last curve in one of the profile's side lists. Output
        /// indexes therefore need not match openingsProfiles indexes.
        /// </summary>
        public static List<List<XYZ>> GetOpeningsCornerPointsOffsetByCurveSideAndDirection(List<ProfileCurveModel> openingsProfiles, double offsetDistance, XYZ offsetDirection, PositionName side)
        { 

            List < List < XYZ >> cornerPointsList = new List<List<XYZ>>();
            List<ProfileCurveModel> rectOpeningsProfiles = new List<ProfileCurveModel>();
            List<ProfileCurveModel> ovalOpeningsProfiles = new List<ProfileCurveModel>();

            // Partitions the profiles: any Arc among AllCurves sends a profile to the oval list,
            // which is not read again below. All-straight profiles go on to corner extraction.
            for (int i = 0; i < openingsProfiles.Count; i++)
            {
                if (openingsProfiles[i].AllCurves.Any(x => x is Arc))
                {
                    ovalOpeningsProfiles.Add(openingsProfiles[i]);
                }
                else
                {
                    rectOpeningsProfiles.Add(openingsProfiles[i]);
                } 
            } 
            foreach (var op in rectOpeningsProfiles)
            {
                // A null profile, or one with no curves, is skipped without adding an inner list.
                if (op != null && op.AllCurves.Any())
                {

                    try
                    {
                        List<XYZ> cornerPoints = new List<XYZ>();
                        List<Curve> cornerCurves = new List<Curve>();
                        var empty = new XYZ();
                        // Each case reads First() or Last() of one side list. An empty side list
                        // makes these throw InvalidOperationException, which the catch below
                        // handles.
                        switch (side)
                    {
                        case PositionName.BottomLeft:

                            empty = op.BottomCurves.First().GetEndPoint(0).OffsetPoint(offsetDistance, offsetDirection);
                            cornerPoints.Add(empty);

                            break;

                        case PositionName.TopLeft:

                            empty = op.TopCurves.Last().GetEndPoint(1).OffsetPoint(offsetDistance, offsetDirection);
                            cornerPoints.Add(empty);

                            break;

                        case PositionName.TopRight:

                            empty = op.TopCurves.First().GetEndPoint(0).OffsetPoint(offsetDistance, offsetDirection);
                                cornerPoints.Add(empty);

                            break;

                        case PositionName.BottomRight:

                            empty = op.BottomCurves.Last().GetEndPoint(1).OffsetPoint(offsetDistance, offsetDirection);
                                cornerPoints.Add(empty);

                            break;

                        case PositionName.LeftBottom:

                            empty = op.LeftSideCurves.Last().GetEndPoint(1).OffsetPoint(offsetDistance, offsetDirection);
                                cornerPoints.Add(empty);

                            break;

                        case PositionName.LeftTop:

                            empty = op.LeftSideCurves.First().GetEndPoint(0).OffsetPoint(offsetDistance, offsetDirection);
                                cornerPoints.Add(empty);

                            break;

                        case PositionName.RightBottom:

                            empty = op.RightSideCurves.First().GetEndPoint(0).OffsetPoint(offsetDistance, offsetDirection);
                                cornerPoints.Add(empty);

                            break;

                        case PositionName.RightTop:

                            empty = op.RightSideCurves.Last().GetEndPoint(1).OffsetPoint(offsetDistance, offsetDirection);
                                cornerPoints.Add(empty);

                            break;

                        // Any side outside these eight leaves cornerPoints empty, but an empty
                        // inner list is still added for this profile.
                        default:
                            break;
                    }
                         cornerPointsList.Add(cornerPoints);
                        }
                    catch (InvalidOperationException)
                    {
                    // One profile with a missing side list discards every point gathered so far
                    // and stops the loop, so the caller gets an empty list rather than a partial
                    // one.
                    cornerPointsList = new List<List<XYZ>>();
                       break;
                        
                    }
                }}
              

            return cornerPointsList;
        }
        /// <summary>
        /// Keeps the nesting of curvesMidPoints. Each point's GetCurveFromMidPointByDirection
        /// extension turns it into one curve of curveLength along curveDirection, and each inner
        /// list maps to an inner list of curves in the same order.
        /// </summary>
        public static List<List<Curve>> GetCurvesFromMidPointByDirection(List<List<XYZ>> curvesMidPoints, double curveLength, XYZ curveDirection)
        {
            List<List<Curve>> curvesList = new List<List<Curve>>();
            foreach (var curveMids in curvesMidPoints)
            {
                List<Curve> current = new List<Curve>();
                foreach (var curveMidPoint in curveMids)
                {
                    current.Add(curveMidPoint.GetCurveFromMidPointByDirection(curveLength, curveDirection));
                }

                curvesList.Add(current);
            }

            return curvesList;
        }
        /// <summary>
        /// Uses the same shape-preserving mapping as GetCurvesFromMidPointByDirection. The
        /// difference is that GetCurveFromPointByDirection builds each curve from the point
        /// instead.
        /// </summary>
        public static List<List<Curve>> GetCurvesFromPointByDirection(List<List<XYZ>>curvesPoints, double curveLength, XYZ curveDirection)
        {
            List<List<Curve>> curvesList = new List<List<Curve>>();
            foreach (var curvePoint in curvesPoints)
            {
                List<Curve> current = new List<Curve>();
                foreach (var point in curvePoint)
                {
                    current.Add(point.GetCurveFromPointByDirection(curveLength, curveDirection));
                }
                
                curvesList.Add(current);
            }
            return curvesList;
        }
        /// <summary>
        /// Pairs startPoints[i][j] with endPoints[i][j], so endPoints must have at least the same
        /// outer and inner counts; iteration follows startPoints only. LenthenCurve then turns each
        /// pair into a line extended by lengthenStart at its start and by lengthenEnd at its end.
        /// </summary>
        public static List<List<Curve>> GetLengthenedCurvesFromTwoPoints(List<List<XYZ>> startPoints, List<List<XYZ>> endPoints,double lengthenStart, double lengthenEnd)
        { List<List<Curve>> curvesList = new List<List<Curve>>();
            for (int i = 0; i < startPoints.Count; i++)
            {
                List<Curve> current = new List<Curve>();
                for (int j = 0; j < startPoints[i].Count ; j++)
                {
                    Curve c = ((Line)startPoints[i][j].NewLine(endPoints[i][j])).LenthenCurve(lengthenStart, lengthenEnd);
                    current.Add(c);
                }
                curvesList.Add(current);
            }
            return curvesList;
        }
        /// <summary>
        /// Moves a copy of curve by direction * offsetDistance, so a non-unit direction scales the
        /// move: direction (0, 0, 2) with offsetDistance 3 shifts it 6 units up. The offset
        /// overloads below call this method for each curve.
        /// </summary>
        public static Curve OffsetCurveByDirection (this Curve curve, XYZ direction, double offsetDistance)
        {
            Transform transform = Transform.CreateTranslation(direction * offsetDistance);
            try
            {
                return curve.CreateTransformed(transform);
            }
            catch (Exception)
            {
                // If the transform throws, the untouched input curve is returned. A caller
                // therefore always gets a curve back and cannot tell from the result that no move
                // happened.
                return curve;
            }
        }
        /// <summary>
        /// Applies the single-list overload to each inner list, keeping the nesting.
        /// </summary>
        public static List<List<Curve>> OffsetReversedCurvesByDirection(List<List<Curve>> curves, XYZ direction, double offsetDistance)
        {
            var curvesList = new List<List<Curve>>();
            foreach (var item in curves)
            {
                curvesList.Add(OffsetReversedCurvesByDirection(item, direction, offsetDistance));

            }

            return curvesList;
        }
        /// <summary>
        /// Each curve is moved first and then reversed, so its start and end swap: a curve from A
        /// to B comes back running from B' to A', where the primes are the moved points.
        /// </summary>
        public static List<Curve> OffsetReversedCurvesByDirection(List<Curve> curves, XYZ direction, double offsetDistance)
        {
            var curvesList = new List<Curve>();
            foreach (var item in curves)
            {
                curvesList.Add(OffsetCurveByDirection(item,direction, offsetDistance).CreateReversed());

            }

            return curvesList;
        }
        /// <summary>
        /// Returns true at the first checkCurve that IntersectionUtils reports as touching curve.
        /// It returns false when none does, including when checkCurves is empty. The bend and
        /// diagonal logic below use it to reject legs that reach a perimeter.
        /// </summary>
        public static bool CheckIfCurveIsIntersecting(Curve curve, List<Curve> checkCurves)
        { 
            foreach (var checkCurve in checkCurves)
            {
                var isCurvesIntersecting = IntersectionUtils.IsCurvesIntersectingInAnyWay(curve, checkCurve, false);
                if (isCurvesIntersecting)
                {
                    return isCurvesIntersecting;
                }

            }


            return false;

        }
        
        /// <summary>
        /// Only the first curve of each inner list, o[0], is tested against every cutting curve, so
        /// each inner list must hold at least one curve. Each result list holds the hits in
        /// cuttingCurves order. Cutting curves for which GetIntersectPointFirst finds no point add
        /// nothing, so result lengths can differ between entries.
        /// </summary>
        public static List<List<XYZ>> GetCurvesIntersectionPoints(List<List<Curve>> originalCurves,  List<Curve> cuttingCurves)
        {
            List<List<XYZ>> curvesList = new List<List<XYZ>>();
            foreach (var o in originalCurves)
            {
                List<XYZ> current = new List<XYZ>();
                foreach (var c in cuttingCurves)
                {
                    var point = o[0].GetIntersectPointFirst(c);

                    if (point != null)
                    {
                        current.Add((XYZ)point);
                    }

                }

                curvesList.Add(current);
            }

            return curvesList;

        }
        /// <summary>
        /// Tests only the half of originalCurve from its midpoint out to the chosen end, and
        /// returns the hits keyed by point, with the cutting curve each came from, plus that half
        /// curve. Example: a curve from (0,0,0) to (10,0,0) with Start gives a half curve from
        /// (5,0,0) to (0,0,0). Hits at x = 4 and x = 1 are then ordered x = 4 first (distance 1
        /// from the midpoint), then x = 1.
        /// </summary>
        public static Tuple<Dictionary<XYZ, Curve>, Curve> GetIntersectionPointsWithCurvesFromHalfCurve (Curve originalCurve, List<Curve> cuttingCurves, CurvePartName curveStartOrEnd)
        {
            Dictionary<XYZ, Curve> pointsCurves = new Dictionary<XYZ, Curve>();


            var middlePoint = originalCurve.GetEndPoint(0).GetMiddlePoint(originalCurve.GetEndPoint(1));
            // Picks the end the half curve runs to. halfCurve always starts at the midpoint, which
            // is the point the distance ordering below measures from.
            var checksPoint = curveStartOrEnd == CurvePartName.Start? originalCurve.GetEndPoint(0): originalCurve.GetEndPoint(1);
            var halfCurve = middlePoint.NewLine(checksPoint);

            foreach (var c in cuttingCurves)
            {
                var point = halfCurve.GetIntersectPointFirst(c);

                if (point != null)
                {
                    pointsCurves.Add((XYZ)point, c);
                }
            }

            // Rebuilds the dictionary sorted by distance from the midpoint. Callers read First()
            // as the hit nearest the middle of the bar.
            pointsCurves = pointsCurves.OrderBy(x => x.Key.GetDistance(halfCurve.GetEndPoint(0))).ToDictionary(a => a.Key, b => b.Value);

            return Tuple.Create(pointsCurves, halfCurve);

        }
        /// <summary>
        /// Full-length variant of the half-curve search. checkCurve is originalCurve for End and
        /// its reverse for Start, so it always runs toward the end being examined. Sorting by
        /// distance from its start therefore puts first the hit nearest the opposite end.
        /// </summary>
        public static Tuple<Dictionary<XYZ, Curve>, Curve> GetIntersectionPointsWithCurves(Curve originalCurve, List<Curve> cuttingCurves, CurvePartName curveStartOrEnd)
        {
            Dictionary<XYZ, Curve> pointsCurves = new Dictionary<XYZ, Curve>();

            var checkCurve = curveStartOrEnd == CurvePartName.End? originalCurve : originalCurve.CreateReversed();

            foreach (var c in cuttingCurves)
            {
                var point = checkCurve.GetIntersectPointFirst(c);

                if (point != null)
                {
                    try
                    {
                        // Builds a line from checkCurve's start to the hit only to see whether it
                        // can be made. If that throws, the hit is dropped, so a point that yields
                        // no valid line from the start never becomes a trim point.
                        _ = ((Line)checkCurve.GetEndPoint(0).NewLine((XYZ)point)).Length;
                        pointsCurves.Add((XYZ)point, c);
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            pointsCurves = pointsCurves.OrderBy(x => x.Key.GetDistance(checkCurve.GetEndPoint(0))).ToDictionary(a => a.Key, b => b.Value);

            return Tuple.Create(pointsCurves, checkCurve);

        }
        /// <summary>
        /// Trims one half of a bar at the nearest cutting curve and may add a bend leg there. With
        /// no hit the result is [half curve from midpoint to end]. With a hit it is [midpoint→hit]
        /// or [midpoint→hit, leg], where the leg starts at the hit, runs along or against the cut
        /// curve, and is as long as the trimmed-off part. GetBentOrStraightCurves joins the Start
        /// and End results into one bar.
        /// </summary>
        public static List<Curve> GetBentOrStraightHalfCurveOnPlane(Curve originalCurve, CurvePartName curveStartOrEnd, List<Curve> cuttingCurves, List<Curve> checkPerimeter, WallDataCollector elementData, RebarBarType rebarBarType, double planeDistance, bool bendCurve = true)
        {
            var wallDir = elementData.NorthWestDirection;
            var wallNegativeDir = elementData.SouthWestDirection;
            var wallNorm = elementData.WallNormal;
            // offsetPerimeter is the element perimeter plus openings on the bar plane with a zero
            // millimetre offset. A bend leg must clear both this and checkPerimeter.
            var offsetPerimeter = elementData.GetPerimeterAndOpeningsOffsetClosedCurvesOnPlane(DataUtilities.MilimeterToFoot(0), planeDistance);

            var newList = new List<Curve>();
            // originPoint equals the start of checkCurve, because the half curve is built from the
            // same midpoint.
            var originPoint = originalCurve.GetEndPoint(0).GetMiddlePoint(originalCurve.GetEndPoint(1));
            var resultCurves = GetIntersectionPointsWithCurvesFromHalfCurve(originalCurve, cuttingCurves, curveStartOrEnd);
            var pointsCurves = resultCurves.Item1;
            var checkCurve = resultCurves.Item2;
            if (pointsCurves.Count != 0)
            {
                var intersectPoint = pointsCurves.First().Key;
                Curve newLine;
                try
                {
                     // newLine is the kept straight part from the midpoint to the hit. It is null
                     // when no line can be built from the midpoint to the hit.
                     newLine = (Line)originPoint.NewLine(intersectPoint);
                }
                catch (ArgumentsInconsistentException)
                {
                    newLine = null;
                }


                Curve newLineSecond;
                try
                {
                     // newLineSecond is the part beyond the hit, and its length is reused as the
                     // bend leg length. If newLine failed, only this outer part is returned; if
                     // this one fails, only newLine is returned, or nothing when both failed.
                     newLineSecond = (Line)intersectPoint.NewLine(checkCurve.GetEndPoint(1));
                    if (newLine == null)
                    {
                        newList.Add(newLineSecond);
                        return newList;
                    }
                }
                catch (ArgumentsInconsistentException)
                {
                    if (newLine != null)
                    {
                        newList.Add(newLine);
                    }

                    return newList;
                }

                // With bending turned off, the bar simply stops at the cutting curve.
                if (bendCurve == false)
                {
                    if (newLine != null)
                    {
                        newList.Add(newLine);
                    }

                    return newList;
                }

                var intersectCurveKeyValuePair = pointsCurves.First().Value;
                var intersectCurveKeyValuePairVector = VectorUtils.GetVectorOfCurve(intersectCurveKeyValuePair);
                // Two candidate legs of equal length start at the hit: newLineCheck follows the
                // cutting curve's direction and newLineCheckPlus the opposite. The minus* flags
                // below belong to newLineCheck and the plus* flags to newLineCheckPlus.
                var newPoint = intersectPoint.OffsetPoint(newLineSecond.Length, intersectCurveKeyValuePairVector);
                var newPointPlus = intersectPoint.OffsetPoint(newLineSecond.Length, intersectCurveKeyValuePairVector.Negate());
                var newLineCheck = (Line)intersectPoint.NewLine(newPoint);
                var newLineCheckPlus = (Line)intersectPoint.NewLine(newPointPlus);
                // The whole original curve's direction decides perpendicular. The straight part's
                // direction is the reference for the turn angle.
                var newLineCheckVector = VectorUtils.GetVectorOfCurve(originalCurve);
                var newLineCheckProjectedVector = VectorUtils.GetVectorOfCurve(newLine);
                var checkAngleVector = VectorUtils.GetVectorOfCurve(newLineCheck);
                // AngleOnPlaneTo measures the turn from the straight part to newLineCheck around
                // the wall normal, as a value from 0 to 2π.
                var checkAngle = newLineCheckProjectedVector.AngleOnPlaneTo(checkAngleVector, wallNorm);
                var perpendicular = false;

                if (VectorUtils.IsVectorsEqualAnySide(newLineCheckVector, wallDir) || VectorUtils.IsVectorsEqualAnySide(newLineCheckVector, wallNegativeDir))
                {
                    perpendicular = true;
                }

                var goThroughWall = false;
                // goThroughWall is true when that turn is at most a quarter turn either way. π/2
                // gives true and π gives false; 7π/4 gives true because 2π − 7π/4 = π/4.
                if (checkAngle < Math.PI / 2 || Math.PI * 2 - checkAngle < Math.PI / 2 || checkAngle == Math.PI / 2)
                {
                    goThroughWall = true;
                }

                // A leg is rejected if it touches either perimeter. The same tests run for both
                // candidates before any choice is made.
                bool minusisIntersecting = CheckIfCurveIsIntersecting(newLineCheck, checkPerimeter);
                bool plusisIntersecting = CheckIfCurveIsIntersecting(newLineCheckPlus, checkPerimeter);

                bool minusisDistIntersecting = CheckIfCurveIsIntersecting(newLineCheck, offsetPerimeter);
                bool plusisDistIntersecting = CheckIfCurveIsIntersecting(newLineCheckPlus, offsetPerimeter);

                // && binds tighter than ||, so this reads goThroughWall && (perpendicular ||
                // Start). In that case newLineCheck is tried first and newLineCheckPlus second;
                // otherwise the order is reversed. In every branch, if neither leg qualifies, only
                // the straight part is kept.
                if (perpendicular && goThroughWall|| curveStartOrEnd == CurvePartName.Start && goThroughWall)
                {
                    // A leg also needs a length greater than 0.6 × StandardBendDiameter: with a
                    // bend diameter of 0.5 it must be longer than 0.3.
                    if (!minusisIntersecting && !minusisDistIntersecting && newLineCheck.Length > rebarBarType.StandardBendDiameter * 0.6)
                    {

                        newList.Add(newLine);
                        newList.Add(newLineCheck);

                    }
                    else if (!plusisIntersecting && !plusisDistIntersecting && newLineCheckPlus.Length > rebarBarType.StandardBendDiameter * 0.6)
                    {

                        newList.Add(newLine);

                        newList.Add(newLineCheckPlus);
                    }
                    else
                    {
                        newList.Add(newLine);
                    }
                }
                else if (!plusisIntersecting && !plusisDistIntersecting && newLineCheckPlus.Length > rebarBarType.StandardBendDiameter * 0.6)
                {

                    newList.Add(newLine);
                    newList.Add(newLineCheckPlus);

                }
                else if (!minusisIntersecting && !minusisDistIntersecting && newLineCheck.Length > rebarBarType.StandardBendDiameter * 0.6)
                {

                    newList.Add(newLine);
                   
                    newList.Add(newLineCheck);

                }

                else 
                     
                {
                    newList.Add(newLine);
                }
             }
            else
            {
                // No cutting curve crosses this half, so it is returned whole, still running from
                // the midpoint outward.
                newList.Add(checkCurve);

                
            }
            return newList;

        }
        /// <summary>
        /// Whole-curve counterpart of GetBentOrStraightHalfCurveOnPlane: trims at the cutting-curve
        /// hit nearest the opposite end and may add a bend leg, using the same leg tests. Except
        /// for the early returns on degenerate pieces, the result runs in originalCurve's
        /// direction. For End it is [straight, leg] or [straight]; for Start the pieces are
        /// reversed and reordered to [leg, straight] or [straight].
        /// </summary>
        public static List<Curve> GetBentOrStraightCurveOnPlane(Curve originalCurve, CurvePartName curveStartOrEnd, List<Curve> cuttingCurves, List<Curve> checkPerimeter, WallDataCollector elementData, RebarBarType rebarBarType, double planeDistance)
        {

            var wallNorm = elementData.WallNormal;
            var offsetPerimeter = elementData.GetPerimeterAndOpeningsOffsetClosedCurvesOnPlane(DataUtilities.MilimeterToFoot(0), planeDistance);
            // checkCurve runs toward the examined end; GetIntersectionPointsWithCurves explains
            // why the first hit is the one nearest the opposite end.
            var resultCurves = GetIntersectionPointsWithCurves(originalCurve, cuttingCurves, curveStartOrEnd);
            var pointsCurves = resultCurves.Item1;
            var checkCurve = resultCurves.Item2;
            var newList = new List<Curve>();
            if (pointsCurves.Count != 0)
            {
                var intersectPoint = pointsCurves.First().Key;
                Curve newLine;
                try
                {
                    // Straight part from checkCurve's start up to the hit; it is null when that
                    // line cannot be built.
                    newLine = (Line)checkCurve.GetEndPoint(0).NewLine(intersectPoint);
                }
                catch (ArgumentsInconsistentException)
                {
                    newLine = null;
                }

                Curve newLineSecond;
                try
                {
                    newLineSecond = (Line)intersectPoint.NewLine(checkCurve.GetEndPoint(1));
                    if (newLine == null)
                    {
                        // These early returns leave the method before the Start reversal at the
                        // end, so for Start they come back in checkCurve's direction.
                        newList.Add(newLineSecond);
                        return newList;
                    }
                }
                catch (ArgumentsInconsistentException)
                {
                    if (newLine != null)
                    {
                        newList.Add(newLine);
                    }

                    return newList;
                }

                var intersectCurveKeyValuePair = pointsCurves.First().Value;
                var intersectCurveKeyValuePairVector = VectorUtils.GetVectorOfCurve(intersectCurveKeyValuePair);
                var newPoint = intersectPoint.OffsetPoint(newLineSecond.Length, intersectCurveKeyValuePairVector);
                var newPointPlus = intersectPoint.OffsetPoint(newLineSecond.Length, intersectCurveKeyValuePairVector.Negate());
                var newLineCheck = (Line)intersectPoint.NewLine(newPoint);
                var newLineCheckPlus = (Line)intersectPoint.NewLine(newPointPlus);

                var newLineCheckVector = VectorUtils.GetVectorOfCurve(newLine);
                var checkAngleVector = VectorUtils.GetVectorOfCurve(newLineCheck);
                // Only the straight part's direction is used here. There is no perpendicular test,
                // unlike in the half-curve version.
                var checkAngle =newLineCheckVector.AngleOnPlaneTo(checkAngleVector, wallNorm);
           
                var goThroughWall = false;
                if (checkAngle < Math.PI / 2 || Math.PI * 2 - checkAngle < Math.PI / 2 || checkAngle == Math.PI / 2)
                {
                    goThroughWall = true;
                }

                bool minusisIntersecting = CheckIfCurveIsIntersecting(newLineCheck, checkPerimeter);
                bool plusisIntersecting = CheckIfCurveIsIntersecting(newLineCheckPlus, checkPerimeter);

                bool minusisDistIntersecting = CheckIfCurveIsIntersecting(newLineCheck, offsetPerimeter);
                bool plusisDistIntersecting = CheckIfCurveIsIntersecting(newLineCheckPlus, offsetPerimeter);



                // For End with a turn of at most a quarter turn, newLineCheck is tried first. In
                // all other cases, including every Start case, newLineCheckPlus is tried first.
                // Using & on two bools gives the same result as && here.
                if (curveStartOrEnd == CurvePartName.End & goThroughWall)
                {
                    if (!minusisIntersecting && !minusisDistIntersecting && newLineCheck.Length > rebarBarType.StandardBendDiameter * 0.6)
                    {

                        newList.Add(newLine);
                        newList.Add(newLineCheck);

                    }
                    else if (!plusisIntersecting && !plusisDistIntersecting && newLineCheckPlus.Length > rebarBarType.StandardBendDiameter * 0.6)
                    {

                        newList.Add(newLine);

                        newList.Add(newLineCheckPlus);
                    }
                    else
                    {
                        newList.Add(newLine);
                    }
                }
                else if (!plusisIntersecting && !plusisDistIntersecting && newLineCheckPlus.Length > rebarBarType.StandardBendDiameter*0.6)
                {
                    newList.Add(newLine);
                    newList.Add(newLineCheckPlus);
                
                }
                else if (!minusisIntersecting && !minusisDistIntersecting && newLineCheck.Length > rebarBarType.StandardBendDiameter * 0.6)
                {
                    newList.Add(newLine);
                    newList.Add(newLineCheck);
                   

                }
                else
                {
                    newList.Add(newLine);
                }
            }
            else
            {
                newList.Add(checkCurve);


            }

            // Reversing each piece and swapping their order turns [straight from original end to
            // hit, leg] into [leg back to the hit, hit to original end], which matches
            // originalCurve's direction.
            if (curveStartOrEnd == CurvePartName.Start)
            {
                if (newList.Count > 1)
                {
                    var newLine1 = newList[0].CreateReversed();

                    var newLine2 = newList[1].CreateReversed();
                    newList.Clear();
                    newList.Add(newLine2);
                    newList.Add(newLine1);

                }
                else
                {
                    // A single piece is only reversed.
                    newList[0] = newList[0].CreateReversed();
                }
            }

            return newList;

        }
        /// <summary>
        /// Joins each pair of half results from GetBentOrStraightHalfCurveOnPlane into one bar.
        /// Both halves start at the same midpoint, so the end points of bentAtStart[i][0] and
        /// bentAtEnd[i][0] are the two trim points, and one line between them replaces the two
        /// straight halves. A count of 2 means that side has a leg. Pairs are matched by index, so
        /// both lists must be equally long.
        /// </summary>
        public static List<List<Curve>> GetBentOrStraightCurves(List<List<Curve>> bentAtStartCurves, List<List<Curve>> bentAtEndCurves)
        {
            List<List<Curve>> curvesList = new List<List<Curve>>();

            for (int i = 0; i < bentAtStartCurves.Count; i++)
            {
                var current = new List<Curve>();
                if (bentAtStartCurves[i].Count == 2 && bentAtEndCurves[i].Count == 2)
                {
                    // The start leg runs from its trim point outward, so it is rebuilt end to
                    // start to lead into the straight part.
                    var l1 = (Line)bentAtStartCurves[i][1].GetEndPoint(1).NewLine(bentAtStartCurves[i][1].GetEndPoint(0));
                    var l2 = (Line)bentAtStartCurves[i][0].GetEndPoint(1).NewLine(bentAtEndCurves[i][0].GetEndPoint(1));
                    // The end leg already starts at the end trim point and is used as is, giving
                    // the chain leg → straight → leg.
                    var l3 = bentAtEndCurves[i][1];
                    current.Add(l1);
                    current.Add(l2);
                    current.Add(l3);
                    
                }
                else if (bentAtStartCurves[i].Count == 1 && bentAtEndCurves[i].Count == 2)
                {
                    
                    var l1 = (Line)bentAtStartCurves[i][0].GetEndPoint(1).NewLine(bentAtEndCurves[i][0].GetEndPoint(1));
                    var l2 = bentAtEndCurves[i][1];
                    current.Add(l1);
                    current.Add(l2);

                }
                else if (bentAtStartCurves[i].Count == 2 && bentAtEndCurves[i].Count == 1)
                {
                    var l1 = (Line)bentAtStartCurves[i][1].GetEndPoint(1).NewLine(bentAtStartCurves[i][1].GetEndPoint(0));
                    var l2 = (Line)bentAtStartCurves[i][0].GetEndPoint(1).NewLine(bentAtEndCurves[i][0].GetEndPoint(1));
                    current.Add(l1);
                    current.Add(l2);
                }
                else
                {
                    // Any other count combination, including 1 and 1, yields just the straight
                    // line between the two trim points.
                    var l1 = (Line)bentAtStartCurves[i][0].GetEndPoint(1).NewLine(bentAtEndCurves[i][0].GetEndPoint(1));
                    current.Add(l1);
                }
                curvesList.Add(current);

            }
            return curvesList;

        }
        /// <summary>
        /// Uses the same joining as GetBentOrStraightCurves, applied per opening. Index [i][j] of
        /// both inputs must describe the same bar.
        /// </summary>
        public static List<List<List<Curve>>> GetOpeningsBentOrStraightCurves(List<List<List<Curve>>> openingsBentAtStartCurves, List<List<List<Curve>>> openingsBentAtEndCurves)
        {
            List<List<List<Curve>>> openingsCurves = new List<List<List<Curve>>>();
            for (int i = 0; i < openingsBentAtStartCurves.Count; i++)
            {
                var currentOpCurves = new List<List<Curve>>();
                for (int j = 0; j < openingsBentAtStartCurves[i].Count; j++)
                {
                    var current = new List<Curve>();
                    
                    if (openingsBentAtStartCurves[i][j].Count == 2 && openingsBentAtEndCurves[i][j].Count == 2)
                    {
                        var l1 = (Line)openingsBentAtStartCurves[i][j][1].GetEndPoint(1).NewLine(openingsBentAtStartCurves[i][j][1].GetEndPoint(0));
                        var l2 = (Line)openingsBentAtStartCurves[i][j][0].GetEndPoint(1).NewLine(openingsBentAtEndCurves[i][j][0].GetEndPoint(1));
                        var l3 = openingsBentAtEndCurves[i][j][1];
                        current.Add(l1);
                        current.Add(l2);
                        current.Add(l3);

                    }
                    else if (openingsBentAtStartCurves[i][j].Count == 1 && openingsBentAtEndCurves[i][j].Count == 2)
                    {

                        var l1 = (Line)openingsBentAtStartCurves[i][j][0].GetEndPoint(1).NewLine(openingsBentAtEndCurves[i][j][0].GetEndPoint(1));
                        var l2 = openingsBentAtEndCurves[i][j][1];
                        current.Add(l1);
                        current.Add(l2);

                    }
                    else if (openingsBentAtStartCurves[i][j].Count == 2 && openingsBentAtEndCurves[i][j].Count == 1)
                    {
                        var l1 = (Line)openingsBentAtStartCurves[i][j][1].GetEndPoint(1).NewLine(openingsBentAtStartCurves[i][j][1].GetEndPoint(0));
                        var l2 = (Line)openingsBentAtStartCurves[i][j][0].GetEndPoint(1).NewLine(openingsBentAtEndCurves[i][j][0].GetEndPoint(1));
                        
                        current.Add(l1);
                        current.Add(l2);
                    }
                    else
                    {
                        var l1 = (Line)openingsBentAtStartCurves[i][j][0].GetEndPoint(1).NewLine(openingsBentAtEndCurves[i][j][0].GetEndPoint(1));
                        current.Add(l1);
                    }
                    currentOpCurves.Add(current);
                }
                openingsCurves.Add(currentOpCurves);
            }

            return openingsCurves;         
        }
        /// <summary>
        /// Offsets every curve by offsetDistance along direction. The three overloads keep the
        /// one-, two- or three-level nesting of their input and return new lists.
        /// </summary>
        public static List<Curve> GetCurvesOffsetByDirection(List<Curve> originalCurve, double offsetDistance, XYZ direction)
        {
            var curves = new List<Curve>();


            foreach (var c in originalCurve)
            {
                
                var curve =  OffsetCurveByDirection(c, direction, offsetDistance);

                    curves.Add(curve);
                
            }
            return curves;
        }
        public static List<List<Curve>> GetCurvesOffsetByDirection(List<List<Curve>> originalCurves, double offsetDistance, XYZ direction)
        {
            var curvesList = new List<List<Curve>>();


            foreach (var curveList in originalCurves)
            {
                var current = new List<Curve>();
                foreach (var curve in curveList)
                {
                    var offsetCurve = OffsetCurveByDirection(curve, direction, offsetDistance);

                    current.Add(offsetCurve);
                }
                curvesList.Add(current);
            }
            return curvesList;
        }
        public static List<List<List<Curve>>> GetCurvesOffsetByDirection(List<List<List<Curve>>> originalCurves, double offsetDistance, XYZ direction)
        {
            var curvesList = new List<List<List<Curve>>>();


            foreach (var curveList in originalCurves)
            {
                var current = new List<List<Curve>>();
               foreach (var curves in curveList)
                {
                    var curvesa = new List<Curve>();
                    foreach (var curve in curves)
                    {
                        var offsetCurve = OffsetCurveByDirection(curve, direction, offsetDistance);
                        curvesa.Add(offsetCurve);

                    }

                    current.Add(curvesa);
                }

                curvesList.Add(current);
            }
            return curvesList;
        }
        /// <summary>
        /// Performs the same two-level offset as GetCurvesOffsetByDirection, with the arguments in
        /// a different order.
        /// </summary>
        public static List<List<Curve>> GetOpeningsUOCurvesOffsetByDirection(List<List<Curve>> uOCurves, double offsetDistance, XYZ direction)
        {
            var curvesList = new List<List<Curve>>();


            foreach (var curveList in uOCurves)
            {
                var current = new List<Curve>();
                foreach (var curve in curveList)
                {
                    var offsetCurve = OffsetCurveByDirection(curve, direction, offsetDistance);
  
                    current.Add(offsetCurve);
                }
                curvesList.Add(current);
            }
            return curvesList;
        }
        /// <summary>
        /// Closes U-shaped opening bars into four-curve O shapes; openUIntersectPoints must match
        /// openUCurves index for index. Each U needs at least two curves: [0] is cut at the first
        /// intersection point, and [1] gives the direction and length by which the cut piece is
        /// copied to the opposite side. The output per bar is [newUUpHalf, newURight, newULeft,
        /// newUBottomHalf], with the first and last curves extended by half the bar diameter.
        /// </summary>
        public static List<List<List<Curve>>> GetOpeningMultipleOShapeCurves(List<List<List<Curve>>> openUCurves, List<List<List<XYZ>>>openUIntersectPoints, XYZ wallHorDirection, XYZ wallVerDirection, double barDiameter)
        {
            List<List<List<Curve>>> oCurvesList = new List<List<List<Curve>>>();
            for (int i = 0; i < openUCurves.Count; i++)
            {
                var current = new List<List<Curve>>();
                for (int j = 0; j < openUCurves[i].Count; j++)
                { try
                    {
                        // Any exception while building one U is swallowed and nothing is added for
                        // it, so inner indexes can shift relative to openUCurves. A U with no
                        // intersection point gives an empty inner list instead.
                        List<Curve> oCurves = new List<Curve>();
                        if (openUIntersectPoints[i][j].Count != 0)
                        {
                            var intersectPoint = openUIntersectPoints[i][j][0];
                            Curve newUUpHalf;
                            Curve newURight;
                            Curve newULeft;
                            Curve newUBottomHalf;
                            // The branch depends on the first curve's direction: along
                            // −wallVerDirection or wallHorDirection, or anything else. The two
                            // branches build the same four roles from different endpoints.
                            if (VectorUtils.IsVectorsEqual(openUCurves[i][j][0].GetVectorOfCurve(), wallVerDirection.Negate()) || (VectorUtils.IsVectorsEqual(openUCurves[i][j][0].GetVectorOfCurve(), wallHorDirection)))
                            {
                                newUUpHalf = (Line)openUCurves[i][j][0].GetEndPoint(1).NewLine(intersectPoint);
                                // newULeft is the cut piece translated by [1]'s vector times [1]'s
                                // length, then reversed, so it sits across from newUUpHalf and
                                // runs the other way.
                                newULeft=OffsetCurveByDirection(newUUpHalf, openUCurves[i][j][1].GetVectorOfCurve(), openUCurves[i][j][1].Length).CreateReversed();
                                newURight = (Line)intersectPoint.NewLine(newULeft.GetEndPoint(0)) ;
                                newUBottomHalf = openUCurves[i][j][1].CreateReversed();
                            }
                            else
                            {
                                newUUpHalf = (Line)intersectPoint.NewLine(openUCurves[i][j][0].GetEndPoint(1));
                                newURight = openUCurves[i][j][1];
                                newULeft = OffsetCurveByDirection(newUUpHalf, openUCurves[i][j][1].GetVectorOfCurve(), openUCurves[i][j][1].Length).CreateReversed();
                                newUBottomHalf= (Line)newULeft.GetEndPoint(1).NewLine(intersectPoint); 
                            }
                            // Extends newUUpHalf at its start and newUBottomHalf at its end by
                            // barDiameter / 2, so a 0.04 bar adds 0.02 at each of those two ends.
                            var lenNewUUpHalf = newUUpHalf.LenthenCurve(barDiameter / 2, 0);
                            var lenNewBottomHalf = newUBottomHalf.LenthenCurve(0, barDiameter / 2);

                            oCurves.Add(lenNewUUpHalf);
                            oCurves.Add(newURight);
                            oCurves.Add(newULeft);
                            oCurves.Add(lenNewBottomHalf);
                        }
                        current.Add(oCurves);
                    }
                    catch
                    { }

                }
                oCurvesList.Add(current);
            }
            return oCurvesList;
        }
        /// <summary>
        /// Yields 0, step, 2·step and so on while the value stays at or below max. It then adds max
        /// itself when the last yielded value is not max and the leftover gap is at least
        /// minDistance. Example: max 10, step 3, minDistance 0.5 gives 0, 3, 6, 9, 10, because 10 −
        /// 9 = 1 ≥ 0.5; with minDistance 2 the 10 is left out.
        /// </summary>
        public static IEnumerable<double> Range(double max,double step, double minDistance = 0)
        {
            
            double i = 0;
            while (i <= max)
            {
                yield return i;
                i += step;
            }
            // i − step is the last value the loop yielded.
            if (i - step != max && max - (i - step) >= minDistance)
            {
                yield return max;
            }
        }
        /// <summary>
        /// Spreads count values evenly from 0 to |max| inclusive. Example: max 6, count 4 gives
        /// step 2 and values 0, 2, 4, 6. A count of 2 uses step = max and gives 0 and max. A count
        /// of 1, or a max of 0, yields only 0.
        /// </summary>
        public static IEnumerable<double> RangeByCount(double max, double count)
        {
            max = Math.Abs(max);

            // A count of 2 or less uses step = max, so counts 0 and 2 both give 0 and max. A count
            // of 3 with max 6 gives step 3 and the values 0, 3, 6.
            double step = count > 2? max / (count - 1) : max;


            if (count == 1 || max == 0)
            {
                yield return 0;
            }
            else 
            {
                double i = 0;

                // Both sides are rounded to 8 decimals. A value that ends up a tiny floating-point
                // amount above max after repeated additions is then still yielded as the last one.
                while (Math.Round(i, 8) <= Math.Round(max,8))
                {
                    yield return i;
                    i += step;
                }
            }

           
         
            
        }
        /// <summary>
        /// Removes every bar whose total segment length is below minBarLength, comparing both
        /// values rounded to 5 decimals so that lengths differing only by floating-point noise
        /// count as equal and are kept. It works backwards so that RemoveAt does not skip the next
        /// bar. An empty bar sums to 0 and is removed whenever minBarLength rounds above 0. The
        /// caller's list is changed.
        /// </summary>
        public static void FilterCurvesByMinLength(List<List<Curve>> curvesList, double minBarLength)
        {
            for (int i = curvesList.Count - 1; i >= 0; i--)
            {
                if (Math.Round(curvesList[i].Sum(x => x.Length), 5) < Math.Round(minBarLength, 5))
                {
                    curvesList.RemoveAt(i);
                }
            }
        }
        /// <summary>
        /// Nested version: removes short bars from each group without rounding. A group stays in
        /// the outer list even when all its bars are gone.
        /// </summary>
        public static void FilterCurvesByMinLength(List<List<List<Curve>>> curvesLists, double minBarLength)
        {
            for (int i = curvesLists.Count - 1; i >= 0; i--)
            { 
                for (int j = curvesLists[i].Count-1; j >= 0; j--)
                {
                    if (curvesLists[i][j].Sum(x => x.Length) < minBarLength)
                    {
                        curvesLists[i].RemoveAt(j);
                    }
                }               
            }
        }


        /// <summary>
        /// Builds a solid cylinder: a circle of radius, made from two half arcs on the plane
        /// through centerPoint normal to direction, extruded by height along direction. centerPoint
        /// is therefore the centre of one end face, not of the solid. Any failure returns null,
        /// which callers must check.
        /// </summary>
        public static Solid CreateCylinder(XYZ centerPoint, XYZ direction, double height, double radius)
        {
            try
            {
                CurveLoop profile = new CurveLoop();

                var plane = Plane.CreateByNormalAndOrigin(direction, centerPoint);
                var arc1 = CurveUtils.NewArc(plane, radius, 0, Math.PI);
                Arc arc2 = CurveUtils.NewArc(plane, radius, Math.PI, 2 * Math.PI);
                profile.Append(arc1);
                profile.Append(arc2);

                var list = new List<CurveLoop>() { profile };

                return GeometryCreationUtilities.CreateExtrusionGeometry(list, direction ?? XYZ.BasisZ, height);
            }
            catch (Exception)
            {
               
               
            }

            return null;

        }

        /// <summary>
        /// Returns the Part elements that come from the wall layer numbered layerInfo.Number, first
        /// creating Parts for the wall when PartUtils allows it. It falls back to the wall itself
        /// when the wall has no layers or no layer could be bound to a part. It also falls back to
        /// the wall, after showing the no-parts warning, when any step of the layer lookup throws.
        /// If layers bind but none has the requested number, the result is empty.
        /// </summary>
        public static List<Element> GetPartsByLayer(Document doc,Element wall, HostObjectLayerConfigVM layerInfo)
        {
            var paramData = new List<ElementId> { wall.Id };
            var parts = new List<Part>();
            if (PartUtils.AreElementsValidForCreateParts(doc, paramData))
            {
                // Errors from CreateParts are rethrown unchanged to the caller.
                try
                {
                    PartUtils.CreateParts(doc, paramData);
                }
                catch (Exception)
                {
                    throw;
                }

                // Regenerate makes the new parts visible to the PartUtils queries that follow.
                doc.Regenerate();
            }

            foreach (var elementId in paramData)
            {
                if (PartUtils.HasAssociatedParts(doc, elementId))
                {
                    // With both flags true, the query also returns parts that were themselves
                    // divided and all their child parts, not only the top level.
                    foreach (var partId in PartUtils.GetAssociatedParts(doc, elementId, true, true))
                    {
                        var part = doc.GetElement(partId) as Part;
                        parts.Add(part);
                    }
                }
            }

            var originalLayerElements = new List<Element>();
            // The warning dialog is prepared here but shown only from the catch below.
            TaskDialog taskDialog = MessageGenerator.NoPartsWarning();
            try
            {
                var allLayers = wall.GetAllLayersOfElement();
                if (allLayers.Count != 0)
                {
                    var bindedLayersWithParts = allLayers.BindLayersWithParts(parts, XYZ.BasisZ);
                    if (bindedLayersWithParts.Count != 0)
                    {
                        // Keeps every binding whose layer index equals the requested number. Each
                        // binding's parts are appended, so several matches merge into one list.
                        var layerBar = bindedLayersWithParts.FindAll(x => x.Item1.LayerIndexByLayer == layerInfo.Number);
                        foreach (var item in layerBar)
                        {
                            originalLayerElements.AddRange(item.Item2);
                        }
                    }
                    else
                    {
                        originalLayerElements = new List<Element>() { wall };

                    }
                }
                else
                {
                    originalLayerElements = new List<Element>() { wall };

                }
            }
            catch (Exception)
            {
                taskDialog.Show();
                originalLayerElements = new List<Element>() { wall };
            }
            return originalLayerElements;
      
        }
        /// <summary>
        /// For every ordered pair of different bars with the same segment count, bar i is reversed
        /// in place when its first segment length equals bar j's last segment length (both rounded
        /// to 4 decimals) and its own first and last lengths differ. Example: i = [2, 5, 3] and j =
        /// [1, 5, 2] turn i into [3, 5, 2] with each segment reversed. A flipped bar is compared
        /// again with later bars in the same pass, so the outcome depends on list order. The same
        /// list is mutated and returned.
        /// </summary>
        public static List<List<Curve>> CheckForEqualReverseCurves(List<List<Curve>> curves)
        {
            for (int i = 0; i < curves.Count; i++)
            {
                for (int j = 0; j < curves.Count; j++)
                {
                    if (j != i)
                    {

                        var iFirstLength = Math.Round(curves[i].First().Length, 4);
                        var iLastLength = Math.Round(curves[i].Last().Length, 4);
                        var jLastLength = Math.Round(curves[j].Last().Length, 4);

                        if (iFirstLength == jLastLength && iFirstLength != iLastLength && curves[i].Count == curves[j].Count)
                        {
                            // Reversing each curve and then the order keeps the bar a connected
                            // chain that runs the other way.
                            for (int h = 0; h < curves[i].Count; h++)
                            {
                                curves[i][h] = curves[i][h].CreateReversed();
                            }
                            curves[i].Reverse();
                        }
                    }
                }
            }
            return curves;

        }
        /// <summary>
        /// Makes bar orientation depend on direction and normal. When the cross product of a bar's
        /// first-curve direction and normal is not equal to direction, the whole bar is replaced by
        /// its reverse (each curve reversed, order flipped). The new first curve is not tested
        /// again, and stirrupCurves is changed in place.
        /// </summary>
        public static void GetUOCurvesByNormalDirection(List<List<Curve>> stirrupCurves, XYZ direction, XYZ normal)
{
        for (int i = 0; i < stirrupCurves.Count; i++)
        {
            var newList = new List<Curve>();
            if (!stirrupCurves[i][0].GetVectorOfCurve().CrossProduct(normal).IsVectorsEqual(direction))
            {
                foreach (var o in stirrupCurves[i])
                {
                    newList.Add(o.CreateReversed());
                }
                newList.Reverse();
                // RemoveAt followed by Insert at the same index replaces the bar without shifting
                // the loop's position.
                stirrupCurves.RemoveAt(i);
                stirrupCurves.Insert(i, newList);
            }

        }
}
        /// <summary>
        /// Applies GetUOCurvesByNormalDirection to every group with the same direction and normal.
        /// </summary>
        public static void SortUOCurvesGroupByNormal(List<List< List<Curve>>> curvesGroups, XYZ direction, XYZ normal)
        {

            curvesGroups.ForEach(x =>
            {
                GetUOCurvesByNormalDirection(x, direction, normal);
            });
        }
        /// <summary>
        /// Copies the segments of a solid-curve intersection and merges neighbours that
        /// IsLinesConnected reports as joined into one line, from the first one's start to the
        /// second one's end. Any exception is swallowed, and the list is returned as far as the
        /// merging got.
        /// </summary>
        public static List<Curve> GetConnectedCutCurves(SolidCurveIntersection solidIntersections)
        {
            var curves = new List<Curve>();
            try
            {
                solidIntersections.ForEachExt(x => { curves.Add(x); });


                // Walks from the back so that removals do not shift unvisited entries. Each merged
                // line is appended at the end of the list rather than put back at index i − 1, so
                // merging changes segment order.
                for (int i = curves.Count - 1; i > 0; i--)
                {
                    if ((curves[i - 1] as Line).IsLinesConnected(curves[i] as Line))
                    {
                        var line = (Line)curves[i - 1].GetEndPoint(0).NewLine(curves[i].GetEndPoint(1));
                        curves.RemoveRange(i - 1, 2);
                        curves.Add(line);
                    }
                }
            }
            catch
            {

            }

            return curves;
            
        }
        /// <summary>
        /// Performs the same merge as GetConnectedCutCurves without the catch, so exceptions reach
        /// the caller.
        /// </summary>
        public static List<Curve> GetConnectedCutCurveOnly(SolidCurveIntersection solidIntersections)
        {
            var curves = new List<Curve>();
            solidIntersections.ForEachExt(x => { curves.Add(x); });


            for (int i = curves.Count - 1; i > 0; i--)
            {
                if ((curves[i - 1] as Line).IsLinesConnected(curves[i] as Line))
                {
                    var line = (Line)curves[i - 1].GetEndPoint(0).NewLine(curves[i].GetEndPoint(1));
                    curves.RemoveRange(i - 1, 2);
                    curves.Add(line);
                }
            }

            return curves;
           
        }
        /// <summary>
        /// Extension form: intersects originalCurve with cutSolid using null options and returns
        /// the merged segments. Any failure returns an empty list.
        /// </summary>
        public static List<Curve> GetCutCurvesBySolid(this Curve originalCurve, Solid cutSolid)
        {

            try
            {
                var intersections = cutSolid.IntersectWithCurve(originalCurve, null);
                var allCurves = GetConnectedCutCurves(intersections);


                return allCurves;
            }
            catch
            {
                return new List<Curve>();
            }

        }
         /// <summary>
         /// Each cut segment of each input curve becomes its own single-curve bar, so one input
         /// curve crossing the solid twice yields two bars.
         /// </summary>
         public static List<List<Curve>> GetCutCurvesBySolid(List<Curve> originalMultipleCurves, Solid cutSolid)
        {
            var multipleCutCurves = new List<List<Curve>>();
            foreach (var origCurve in originalMultipleCurves)
            {
                GetCutCurvesBySolid(origCurve, cutSolid).ForEach(x => { multipleCutCurves.Add(new List<Curve>() { x }); });
                
            }
            return multipleCutCurves;
        }

        /// <summary>
        /// Flattens nested input the same way, and also drops segments whose length is 0.0820209974
        /// or less.
        /// </summary>
        public static List<List<Curve>> GetCutCurves(List<List<Curve>> originalMultipleCurves, Solid cutSolid)
        {
            var multipleCutCurves = new List<List<Curve>>();
            foreach (var origCurveList in originalMultipleCurves)
            {
                foreach (var origCurve in origCurveList)
                {
                    foreach (var cutCurve in GetCutCurvesBySolid(origCurve, cutSolid))
                    {
                        if (cutCurve.Length > 0.0820209974)
                        {
                            multipleCutCurves.Add(new List<Curve>() { cutCurve });
                        }
                    }
                }

            }

            return multipleCutCurves;
        }
        


        /// <summary>
        /// Builds the two seed curves for a wall's main bar grid. Item1 runs from one end of the
        /// layer centre line to the wall's highest Z (lowest Z when VerticalDirection is not
        /// BasisZ) and is moved in by verDistFromEdge. Item2 is the centre line, lifted to the
        /// highest Z for DistanceLast, moved by horDistFromEdge.
        /// GetWallMainBarMultipleOriginalCurves copies these seeds to form the grid.
        /// </summary>
        static Tuple<Curve, Curve> GetWallMainBarOriginalCurves(Element element, WallDataCollector elementData, double planeDist, XYZ normal, DistanceOption verDistOption, DistanceOption horDistOption,  double verDistFromEdge, double horDistFromEdge)
        {


            var wallDir = elementData.HorizontalDirection;
            var wallVer = elementData.VerticalDirection;
            var curveMidLine = elementData.GetLayerCenterCurve();

            var wallLowerPoint = elementData.GetWallLowestPointValue();
            var wallHigherPoint = elementData.GetWallHighestPointValue();

            var allCurves = new List<Curve>();
            Curve original_curve;
            var center = curveMidLine;

            // Orients the centre line along HorizontalDirection, so its start lies on the side
            // that the offsets below treat as first.
            if (!center.GetVectorOfCurve().IsVectorsEqual(wallDir))
            {
                center = curveMidLine.CreateReversed();
            }

            // If either end is off the wall's lowest Z, both ends are dropped to that Z, keeping
            // their X and Y.
            if (center.GetEndPoint(0).Z != wallLowerPoint || center.GetEndPoint(1).Z != wallLowerPoint)
            {
                var newStart = new XYZ(center.GetEndPoint(0).X, center.GetEndPoint(0).Y, wallLowerPoint);
                var newEnd = new XYZ(center.GetEndPoint(1).X, center.GetEndPoint(1).Y, wallLowerPoint);
                center = (Line)newStart.NewLine(newEnd);
            }

            Solid solid = null;

            // The last Solid in the default geometry is the one used.
            foreach (var item in element.get_Geometry(new Options()))
            {
                if (item is Solid)
                {
                    solid = item as Solid;
                }
            }

            var intersections = new List<Curve>();
            SolidCurveIntersection solidCurveIntersection = null;
            try
            {
                solidCurveIntersection = solid.IntersectWithCurve(center, null);
            }
            catch (InternalException)
            {

            }
                   


            foreach (var item in solidCurveIntersection)
            {
                intersections.Add(item);
            }

            Curve moveLine = null;

            if (intersections.Count != 0)
            {
                // moveLine spans from the first intersection segment's start to the last segment's
                // end.
                moveLine = ((Line)intersections.First().GetEndPoint(0).NewLine(intersections.Last().GetEndPoint(1)));
            }


            var layerThickness = elementData.GetLayerLength();
            
            // The clipped span replaces the centre line only when its length exactly equals the
            // layer length from GetLayerLength.
            if (moveLine != null &&  moveLine.Length == layerThickness)
            {
                center = moveLine;
            }

            // The centre line then goes through GetLocationCurveOnPlaneByPart with planeDist and
            // normal before the seeds are built.
            center = elementData.GetLocationCurveOnPlaneByPart(center, planeDist, normal);

            // DistanceLast anchors the height seed at the centre line's end; other options anchor
            // it at the start.
            if (wallVer.IsVectorsEqual(XYZ.BasisZ))
            {
                if (verDistOption == DistanceOption.DistanceLast)
                {
                    var resultPointStart = new XYZ(center.GetEndPoint(1).X,
                        center.GetEndPoint(1).Y,
                        wallHigherPoint);
                    original_curve = (Line)center.GetEndPoint(1).NewLine(resultPointStart);
                }
                else
                {
                    var resultPointEnd = new XYZ(center.GetEndPoint(0).X,
                        center.GetEndPoint(0).Y,
                        wallHigherPoint);

                    original_curve = (Line)center.GetEndPoint(0).NewLine(resultPointEnd);
                }
            }
            else
            {
                if (verDistOption == DistanceOption.DistanceLast)
                {
                    var resultPointStart = new XYZ(center.GetEndPoint(1).X,
                        center.GetEndPoint(1).Y,
                                                   wallLowerPoint);

                    original_curve = (Line)center.GetEndPoint(1).NewLine(resultPointStart);

                }
                else
                {
                    var resultPointEnd = new XYZ(center.GetEndPoint(0).X,
                        center.GetEndPoint(0).Y,
                        wallLowerPoint);

                    original_curve = (Line)center.GetEndPoint(0).NewLine(resultPointEnd);
                }
                

            }


            // The height seed moves verDistFromEdge along HorizontalDirection, or against it for
            // DistanceLast, which is inward from the end it was anchored at.
            var cacheCurve2 =  verDistOption == DistanceOption.DistanceLast? OffsetCurveByDirection(original_curve, wallDir.Negate(), verDistFromEdge):
                 OffsetCurveByDirection(original_curve, wallDir, verDistFromEdge);



                // For DistanceLast the centre line is lifted to the highest Z and moved down by
                // horDistFromEdge. Otherwise the centre line as it stands moves horDistFromEdge
                // along VerticalDirection.
                if (horDistOption == DistanceOption.DistanceLast)
                {
                    center = ((Line)new XYZ(center.GetEndPoint(0).X, center.GetEndPoint(0).Y, wallHigherPoint)
                        .NewLine(new XYZ(center.GetEndPoint(1).X, center.GetEndPoint(1).Y, wallHigherPoint)));
                    var cacheCurve1 = OffsetCurveByDirection(center, wallVer.Negate(), horDistFromEdge);

                    allCurves.Add(cacheCurve1);
                }
                else
                {
                    var cacheCurve1 = OffsetCurveByDirection(center, wallVer, horDistFromEdge);

                    allCurves.Add(cacheCurve1);
                }
            
            // allCurves only ever holds the one horizontal seed.
            return Tuple.Create(cacheCurve2, allCurves.First());
        }

        /// <summary>
        /// Spreads copies of the two seeds into the bar grid. Item1 of the result holds copies of
        /// the height seed offset along HorizontalDirection, or against it for DistanceLast. Item2
        /// holds copies of the horizontal seed offset along VerticalDirection, or against it for
        /// DistanceLast. Offsets come from Range, so spacing is step with a possibly shorter last
        /// gap governed by minDistance.
        /// </summary>
        public static Tuple<List<Curve>, List<Curve>> GetWallMainBarMultipleOriginalCurves(Element element, WallDataCollector elementData, double cover, double planeDist, XYZ normal, DistanceOption verDistOption,
            DistanceOption horDistOption, double verDistFromEdge, double horDistFromEdge, double verStep, double horStep, double minDistance, double verRebarDiam, double horRebarDiam)
        {

            var curves = GetWallMainBarOriginalCurves(element, elementData, planeDist, normal, verDistOption, horDistOption, verDistFromEdge, horDistFromEdge);
           
            var wallDir = elementData.HorizontalDirection;
            var wallVer = elementData.VerticalDirection;
            var original_curve = curves.Item1;
            var center = curves.Item2;

            IEnumerable<double> rangeHor;
            // DistanceBoth keeps verDistFromEdge at both ends and spaces the bars over the
            // remaining length.
            if (verDistOption == DistanceOption.DistanceBoth)
            {
                rangeHor = Range(center.Length - 2* verDistFromEdge, verStep,  minDistance);
            }
            else if (verDistOption == DistanceOption.DistanceEqual)
            {
                // DistanceEqual centres a whole number of steps. Example: length 10, edge 1, step
                // 3 gives checkLength 8 and 8 % 3 = 2, so newLength is floor(8 / 3) · 3 = 6 and
                // the edge becomes (10 − 6) / 2 = 2. The seed moves 1 more, and Range(6, 3) gives
                // bars at 2, 5 and 8 from the start, 2 from each end.
                double checkLength = center.Length - 2 * verDistFromEdge;
                if (checkLength % verStep != 0)
                {
                    double newLength = Math.Floor(checkLength / verStep) * verStep;
                    double lengthenFromEdges = (center.Length - newLength) / 2;
                    double newOffset = lengthenFromEdges - verDistFromEdge;
                    verDistFromEdge = lengthenFromEdges;
                    original_curve = OffsetCurveByDirection(original_curve, wallDir, newOffset);
                    rangeHor = Range(center.Length - 2 * verDistFromEdge, verStep, minDistance);
                }
                else
                {
                    rangeHor = Range(center.Length - 2 * verDistFromEdge , verStep, minDistance);
                }

            }
            else
            {
                // Other options keep verDistFromEdge at the anchored end only, and stop cover plus
                // half the bar diameter short of the far end.
                rangeHor = Range(center.Length - verDistFromEdge - (cover + verRebarDiam / 2), verStep, minDistance);
            }


            var horCurves = new List<Curve>();
            foreach (var i in rangeHor)
            {
                if (verDistOption == DistanceOption.DistanceLast)
                {
                    var curveHor = OffsetCurveByDirection(original_curve, wallDir.Negate(), i);
                    horCurves.Add(curveHor);
                }
                else
                {
                    var curveHor = OffsetCurveByDirection(original_curve, wallDir, i);
                    horCurves.Add(curveHor);
                }
                
            }

            // The same three rules are applied along the height, using the height seed's length
            // and the horizontal values.
            IEnumerable<double> rangeVer;
            if (horDistOption == DistanceOption.DistanceBoth)
            {
                rangeVer = Range(original_curve.Length - 2 * horDistFromEdge, horStep, minDistance);

            }
            else if (horDistOption == DistanceOption.DistanceEqual)
            {
                double checkLength = original_curve.Length - 2 * horDistFromEdge;
                if (checkLength % horStep != 0)
                {
                    double newLength = Math.Floor(checkLength / horStep) * horStep;
                    double lengthenFromEdges = (original_curve.Length - newLength) / 2;
                    double newOffset = lengthenFromEdges - horDistFromEdge;
                    horDistFromEdge = lengthenFromEdges;
                    center = OffsetCurveByDirection(center, wallVer, newOffset);
                    rangeVer = Range(original_curve.Length - 2 * horDistFromEdge, horStep, minDistance);
                }
                else
                {
                    rangeVer = Range(original_curve.Length - 2 * horDistFromEdge, horStep, minDistance);
                }
            }
            else
            {
                rangeVer = Range(original_curve.Length - horDistFromEdge - (cover + horRebarDiam / 2), horStep, minDistance);
            }


            var verCurves = new List<Curve>();
            foreach (var y in rangeVer)
            {
                if (horDistOption == DistanceOption.DistanceLast)
                {
                    var curveVer = OffsetCurveByDirection(center, wallVer.Negate(), y);
                    verCurves.Add(curveVer);
                }
                else
                {
                    var curveVer = OffsetCurveByDirection(center, wallVer, y);
                    verCurves.Add(curveVer);
                }

            }

            return Tuple.Create(horCurves, verCurves);

        }
        /// <summary>
        /// Groups bars by the start point of their first curve: with hor true, bars sharing X and Y
        /// go together; otherwise, bars sharing Z. Each group is gathered with FindAll over the
        /// whole input, so its bars keep input order. With orderByZ the groups are sorted by the Z
        /// of their first bar. The input is not changed.
        /// </summary>
        public static List<List<List<Curve>>> GetCurvesGroupByCoord(List<List<Curve>> curves, bool hor = true, bool orderByZ = false)
        {
            var curvesGroups = new List<List<List<Curve>>>();



            double xValue = 0;
            double yValue = 0;
            double zValue = 0;
            foreach (var o in curves)
            {
                if (hor)
                {

                    // xValue and yValue remember the last coordinate looked at and only decide
                    // whether the Exists check runs. That check alone stops a coordinate from
                    // producing a second group.
                    if (!DoubleUtilities.IsDoublesEqual(xValue, Math.Round(o[0].GetEndPoint(0).X)) ||
                       !DoubleUtilities.IsDoublesEqual(yValue, Math.Round(o[0].GetEndPoint(0).Y)))
                    {
                        xValue = o[0].GetEndPoint(0).X;
                        yValue = o[0].GetEndPoint(0).Y;

                        if (!curvesGroups.Exists(x => x.Exists(y =>
                            DoubleUtilities.IsDoublesEqual(y[0].GetEndPoint(0).X, xValue) &&
                            DoubleUtilities.IsDoublesEqual(y[0].GetEndPoint(0).Y, yValue))))
                        {
                            var curveList =
                                curves.FindAll(x => DoubleUtilities.IsDoublesEqual(x[0].GetEndPoint(0).X, xValue) &&
                                                    DoubleUtilities.IsDoublesEqual(x[0].GetEndPoint(0).Y, yValue))
                                    .ToList();

                            curvesGroups.Add(curveList);
                        }
                    }
                }
                else
                {
                    // A Z of zero forces a check, because zValue starts at 0 and a first bar at Z
                    // 0 would otherwise look already handled.
                    if (!DoubleUtilities.IsDoublesEqual(zValue, o[0].GetEndPoint(0).Z) || o[0].GetEndPoint(0).Z.IsZero())
                    {

                        zValue = o[0].GetEndPoint(0).Z;
                        if (!curvesGroups.Exists(x => x.Exists(y => DoubleUtilities.IsDoublesEqual(y[0].GetEndPoint(0).Z, zValue))))
                        {
                            var curveList = curves.FindAll(x => DoubleUtilities.IsDoublesEqual(x[0].GetEndPoint(0).Z, zValue))
                                .ToList();
                            curvesGroups.Add(curveList);
                        }
                    }
                }
            }
            if (orderByZ)
            {
                curvesGroups = curvesGroups.OrderBy(x => x[0][0].GetEndPoint(0).Z).ToList();
            }
            return curvesGroups;
        }


        /// <summary>
        /// Splits each group into runs of consecutive bars lying in parallel planes. Two neighbours
        /// stay together when both are single curves, or when they have the same segment count and
        /// both curve loops are planar with equal normals. A count mismatch or a non-planar loop
        /// starts a new run. The input groups are consumed: each emitted run is removed from the
        /// front, and the last run is the input list itself.
        /// </summary>
        public static List<List<List<Curve>>> GetCurvesGroupByCurvesPlane(List<List<List<Curve>>> curvesGroupByCoord)
        {
            var curvesGroupsList = new List<List<List<Curve>>>();
            for (int i = 0; i < curvesGroupByCoord.Count; i++)
            {

                if (curvesGroupByCoord[i].Count != 0)
                {
                    for (int j = 0; j < curvesGroupByCoord[i].Count - 1; j++)
                    {
                        var isGroup = false;

                        // Example: [A, B, C] with A and B single curves and C two curves. At j =
                        // 0, A and B group; at j = 1 the counts differ, so [A, B] is emitted and
                        // removed. j restarts on [C], the loop ends, and [C] is emitted as the
                        // remainder.
                        if (curvesGroupByCoord[i][j].Count == 1 && curvesGroupByCoord[i][j + 1].Count == 1)
                        {
                            isGroup = true;
                        }
                        else if (curvesGroupByCoord[i][j].Count != curvesGroupByCoord[i][j + 1].Count)
                        {
                            isGroup = false;
                        }
                        else
                        {
                            // CurveLoop.Append requires each curve to start where the previous one
                            // ended, so every bar reaching this branch must be a connected chain.
                            CurveLoop curveLoop1 = new CurveLoop();
                            curvesGroupByCoord[i][j].ForEach(x => { curveLoop1.Append(x); });
                            CurveLoop curveLoop2 = new CurveLoop();
                            curvesGroupByCoord[i][j + 1].ForEach(x => { curveLoop2.Append(x); });
                            if (curveLoop1.HasPlane() && curveLoop2.HasPlane())
                            {
                                var normall1 = curveLoop1.GetPlane().Normal;
                                var normall2 = curveLoop2.GetPlane().Normal;
                                isGroup = normall1.IsVectorsEqual(normall2);

                            }

                        }

                        if (!isGroup || j == curvesGroupByCoord[i].Count - 1)
                        {
                            curvesGroupsList.Add(curvesGroupByCoord[i].Take(j + 1).ToList());
                            curvesGroupByCoord[i].RemoveRange(0, j + 1);
                            // Setting j to −1 makes the loop restart at index 0 of the shortened
                            // group.
                            j = -1;
                        }
                    }

                    // Whatever the loop did not emit is added as the last run, either alone or as
                    // the remaining list.
                    if (curvesGroupByCoord[i].Count == 1)
                    {
                        curvesGroupsList.Add(new List<List<Curve>> { curvesGroupByCoord[i][0] });
                    }

                    else if (curvesGroupByCoord[i].Count != 0)
                    {
                        curvesGroupsList.Add(curvesGroupByCoord[i]);
                    }
                }

            }

            return curvesGroupsList;
        }
        /// <summary>
        /// Uses the same run splitting as GetCurvesGroupByCurvesPlane, but neighbours stay together
        /// while their total segment lengths are equal under IsDoublesEqual. Example: totals [5, 5,
        /// 7] give [[5, 5], [7]]. The input groups are consumed the same way.
        /// </summary>
        public static List<List<List<Curve>>> GetCurvesGroupByLength(List<List<List<Curve>>> curvesGroupByCoord)
        {
            var curvesGroupsList = new List<List<List<Curve>>>();

            for (int i = 0; i < curvesGroupByCoord.Count; i++)
            {
                if (curvesGroupByCoord[i].Count != 0)
                {
                    for (int j = 0; j < curvesGroupByCoord[i].Count - 1; j++)
                    {
                        var length1 = 0.0;
                        var length2 = 0.0;
                        curvesGroupByCoord[i][j].ForEach(x => { length1 += x.Length; });
                        curvesGroupByCoord[i][j + 1].ForEach(x => { length2 += x.Length; });

                        if (!DoubleUtilities.IsDoublesEqual(length1, length2) ||
                            j == curvesGroupByCoord[i].Count - 1)
                        {
                            curvesGroupsList.Add(curvesGroupByCoord[i].Take(j + 1).ToList());
                            curvesGroupByCoord[i].RemoveRange(0, j + 1);
                            j = -1;
                        }

                        else if (!DoubleUtilities.IsDoublesEqual(length1, length2) &&
                            j == 0)
                        {
                            curvesGroupsList.Add(new List<List<Curve>>() { curvesGroupByCoord[i][j] });
                            curvesGroupByCoord[i].RemoveAt(j);
                            j = -1;
                        }
                    }

                    if (curvesGroupByCoord[i].Count == 1)
                    {
                        curvesGroupsList.Add(new List<List<Curve>> { curvesGroupByCoord[i][0] });
                    }

                    else if (curvesGroupByCoord[i].Count != 0)
                    {
                        curvesGroupsList.Add(curvesGroupByCoord[i]);
                    }
                }

            }

            return curvesGroupsList;
        }
        /// <summary>
        /// Regroups the bars of all input groups by equal total length, wherever they sat. Lengths
        /// are taken in input order, each new length starts one group with every bar whose total
        /// matches it, and groups appear in order of first occurrence. With orderByZ, each group is
        /// sorted by the Z of its first curve's start. The input is not changed.
        /// </summary>
        public static List<List<List<Curve>>> GetColumnCurvesGroupByLength(List<List<List<Curve>>> curvesGroupByCoord, bool orderByZ = true)
        {
            // Keyed by the bar list itself, and List<T> compares by reference, so each bar
            // instance may appear only once in the input.
            var curvesGroupsLengthsList = new Dictionary<List<Curve>, double>();
            var finalList = new List<List<List<Curve>>>();

            foreach (var item in curvesGroupByCoord)
            {
                if (item.Count != 0)
                {
                    foreach (var currentList in item)
                    {
                        double length = 0.0;
                        currentList.ForEach(x => { length += x.Length; });
                        curvesGroupsLengthsList.Add(currentList, length);
                    }
                }
            }

            var checkLengths = new List<double>();
            var checkedCurve = 0.0;
            foreach (var curvesGroupsLength in curvesGroupsLengthsList)
            {
                // checkedCurve skips a total equal to the one just handled. checkLengths catches
                // totals seen earlier that differ only slightly.
                if (checkedCurve != curvesGroupsLength.Value)
                {
                    checkedCurve = curvesGroupsLength.Value;
                    if (!checkLengths.Exists(x => DoubleUtilities.IsDoublesEqual(x, checkedCurve)))
                    {
                        checkLengths.Add(checkedCurve);
                        var sameLength = new List<List<Curve>>();
                        curvesGroupsLengthsList.FindAllExt(x => DoubleUtilities.IsDoublesEqual(x.Value, checkedCurve))
                            .ToList()
                            .ForEach(x => { sameLength.Add(x.Key); });

                        if (orderByZ)
                        {
                            sameLength = sameLength.OrderBy(x => x[0].GetEndPoint(0).Z).ToList();
                        }
                        finalList.Add(sameLength);
                    }
                }
            }

            return finalList;

        }
        /// <summary>
        /// Splits each group where the spacing between neighbouring bars changes, measured between
        /// the first curves of consecutive bars. Groups of one or two bars pass through whole.
        /// Example with checkByStep 0 and bars b0…b4 spaced 2, 2, 3, 3: at j = 1 the spacing
        /// changes and the next spacing repeats, so [b0, b1] is emitted and [b2, b3, b4] remains as
        /// one run. Input groups are consumed like in the other run splitters.
        /// </summary>
        public static List<List<List<Curve>>> GetCurvesGroupByDistance(List<List<List<Curve>>> curvesGroupByLength, double checkByStep = 0)
        {
            var curvesGroupsList = new List<List<List<Curve>>>();

            for (int i = 0; i < curvesGroupByLength.Count; i++)
            {
                if (curvesGroupByLength[i].Count != 0)
                {
                    for (int j = 0; j < curvesGroupByLength[i].Count - 2; j++)
                    {
                        var distance1 =
                            curvesGroupByLength[i][j][0].GetDistanceBetweenParallelLines(curvesGroupByLength[i][j + 1][0]);
                        var distance2 =
                            curvesGroupByLength[i][j + 1][0].GetDistanceBetweenParallelLines(curvesGroupByLength[i][j + 2][0]);
                        // distance3 is the spacing after the next one, or 0 when there is no
                        // fourth bar counting from j.
                        var distance3 = j < curvesGroupByLength[i].Count - 3 ? 
                            curvesGroupByLength[i][j + 2][0].GetDistanceBetweenParallelLines(curvesGroupByLength[i][j + 3][0]):0;

                        if (!DoubleUtilities.IsDoublesEqual(distance1, distance2) || j == curvesGroupByLength[i].Count - 2)                       
                        {
                            // With a nonzero checkByStep, a spacing above it before the change
                            // splits bar j off alone; it is removed from its position and the rest
                            // stay. Otherwise bars 0 to j + 1 go out together.
                            if (!DoubleUtilities.IsZero(checkByStep))              
                            {
                                if (distance1 > checkByStep)                       
                                {
                                    curvesGroupsList.Add(new List<List<Curve>> {curvesGroupByLength[i][j] });
                                    curvesGroupByLength[i].RemoveAt(j);
                                    j = -1;
                                }
                                else                                               
                                {

                                    curvesGroupsList.Add(curvesGroupByLength[i].Take(j + 2).ToList());
                                    curvesGroupByLength[i].RemoveRange(0, j + 2);
                                    j = -1;
                                }
                            }

                            else if (DoubleUtilities.IsDoublesEqual(distance2, distance3))
                            {

                                // With no checkByStep, when the next two spacings match, bar j + 1
                                // is left to start the following run, so only bars 0 to j are
                                // emitted.
                                curvesGroupsList.Add(curvesGroupByLength[i].Take(j + 1).ToList());
                                curvesGroupByLength[i].RemoveRange(0, j + 1);
                                j = -1;
                            }
                            else                                                    
                            {
                                // Otherwise bar j + 1 stays with the current run, and bars 0 to j
                                // + 1 are emitted.
                                curvesGroupsList.Add(curvesGroupByLength[i].Take(j + 2).ToList());
                                curvesGroupByLength[i].RemoveRange(0, j + 2);
                                j = -1;
                            }
                        }
                    }
                 
                    if (curvesGroupByLength[i].Count == 1)
                    {
                        curvesGroupsList.Add(new List<List<Curve>> { curvesGroupByLength[i][0] });
                    }

                    else if (curvesGroupByLength[i].Count > 1)
                    {
                        curvesGroupsList.Add(curvesGroupByLength[i]);
                    }
                }


            }

            return curvesGroupsList;
        }
        /// <summary>
        /// Returns each group's bar count and a spacing taken from its first two bars only, rounded
        /// to 7 decimals, or 0 for a single-bar group. Later gaps are not read, so an uneven group
        /// reports only its first gap.
        /// </summary>
        public static (List<int> barAmountList, List<double> barSpacingArray) GetCurvesGroupData(List<List<List<Curve>>> curvesGroups)
        {
            var curvesGroupCounts = new List<int>();
            var curvesGroupDistance = new List<double>();
            foreach (var i in curvesGroups)
            {

                curvesGroupCounts.Add(i.Count);


                if (i.Count == 1)

                {
                    curvesGroupDistance.Add(0);
                }
                else
                {

                    var distance = Math.Round(i[0][0].GetDistanceBetweenParallelLines(i[1][0]), 7);


                    curvesGroupDistance.Add(distance);
                }




            }
            return (curvesGroupCounts, curvesGroupDistance);


        }

        /// <summary>
        /// For each RebarCurve on the requested side (both Top and Bottom for TopAndBottom), builds
        /// two diagonal curves of barLength with GetCurveFromMidPointByDirection at its end points.
        /// Bottom curves use the start along −NorthWest and the end along −SouthWest. Every other
        /// side uses end point 1 along SouthWest and end point 0 along NorthWest. The result is a
        /// flat list of pairs, the one named left first, then right.
        /// </summary>
        public static List<Curve> GetDiagonalOriginalCurves(List<List<RebarCurve>> rebarCurves, PositionName side, double barLength, XYZ northWestDirection, XYZ southWestDirection)
        {
            var origDioganalCurves = new List<Curve>();
            foreach (var rebarSymbol in rebarCurves)
            {
                List<RebarCurve> rebarCurveList;
                if (side == PositionName.TopAndBottom)
                {
                     rebarCurveList = rebarSymbol.FindAll(x => x.Side == PositionName.Bottom || x.Side == PositionName.Top);
                }
                else
                {
                     rebarCurveList = rebarSymbol.FindAll(x => x.Side == side);
                }
                
                foreach (var rebarCurve in rebarCurveList)
                {
                    
                    Curve origLeftDiaganolCurve;
                    Curve origRightDiaganolCurve;
                    if (rebarCurve.Side == PositionName.Bottom)
                    {
                        var rebarCurveStartMiddlePoint = rebarCurve.Curve.GetEndPoint(0);
                        var rebarCurveEndMiddlePoint = rebarCurve.Curve.GetEndPoint(1);
                        origLeftDiaganolCurve = rebarCurveStartMiddlePoint.GetCurveFromMidPointByDirection(barLength, northWestDirection.Negate());
                        origRightDiaganolCurve = rebarCurveEndMiddlePoint.GetCurveFromMidPointByDirection(barLength, southWestDirection.Negate());
                    }
                    else
                    {
                        var rebarCurveStartMiddlePoint = rebarCurve.Curve.GetEndPoint(1);
                        var rebarCurveEndMiddlePoint = rebarCurve.Curve.GetEndPoint(0);
                        origLeftDiaganolCurve = rebarCurveStartMiddlePoint.GetCurveFromMidPointByDirection(barLength, southWestDirection);
                        origRightDiaganolCurve = rebarCurveEndMiddlePoint.GetCurveFromMidPointByDirection(barLength, northWestDirection);
                    }

                    origDioganalCurves.Add(origLeftDiaganolCurve);
                    origDioganalCurves.Add(origRightDiaganolCurve);
                }

            }
            return origDioganalCurves;

        }
        /// <summary>
        /// Moves each diagonal sideways by distance along its direction × wallNormal, which is
        /// perpendicular to both. With unit vectors at right angles, the move is exactly distance.
        /// </summary>
        static List<Curve> GetDiagonalOffsetCurves(List<Curve> originalDiagonalCurves, XYZ wallNormal, double distance)
        {
            var diaganalCurves = new List<Curve>();
            foreach (var originalDiaganolCurve in originalDiagonalCurves)
            {

                var offsetVectorForDiaganol = originalDiaganolCurve.GetVectorOfCurve().CrossProduct(wallNormal);
               
                var offsetLeftDiaganolCurve = OffsetCurveByDirection(originalDiaganolCurve, offsetVectorForDiaganol, distance);
                
                diaganalCurves.Add(offsetLeftDiaganolCurve);
            }

            return diaganalCurves;
        }
        /// <summary>
        /// Builds finished diagonal bars. It offsets the seeds by edgeCover, trims and possibly
        /// bends both halves of each at cutting curves found around the seed's midpoint, and joins
        /// the halves. It then removes any bar with a segment crossing the perimeter on the plane
        /// and any bar shorter than minBarLength. With bendBarAtEdge false, each bar is trimmed
        /// straight.
        /// </summary>
        public static List<List<Curve>> GetDiagonalBarCurves(List<Curve> originalDiagonalCurves, double edgeCover,  double endCover, double planeDist, double minBarLength, WallDataCollector elementData, RebarBarType rebarBarType, bool bendBarAtEdge = true)
        {
            var diaganalCurves = GetDiagonalOffsetCurves(originalDiagonalCurves, elementData.WallNormal, edgeCover);

            var bentAtStartList = new List<List<Curve>>();
            var bentAtEndList = new List<List<Curve>>();
            for (int rebarParameters = 0; rebarParameters < diaganalCurves.Count; rebarParameters++)
            {
                

                var originPoint = CurveUtils.GetMiddlePointOfCurve(originalDiagonalCurves[rebarParameters]);
                // Two cutting sets are used. The one at endCover trims the bar; the one at 0.9 ×
                // endCover is passed as checkPerimeter, so a bend leg must also stay clear of it.
                var cuttingCurves = elementData.GetAllCuttingCurvesForDiagonalOrUBar(endCover, planeDist, originPoint);
                var cuttingCurvesForBend = elementData.GetAllCuttingCurvesForDiagonalOrUBar(endCover * 0.9, planeDist, originPoint);

                var bentAtStart = GetBentOrStraightHalfCurveOnPlane(diaganalCurves[rebarParameters], CurvePartName.Start, cuttingCurves, cuttingCurvesForBend, elementData, rebarBarType, planeDist, bendBarAtEdge);
                var bentAtEnd = GetBentOrStraightHalfCurveOnPlane(diaganalCurves[rebarParameters], CurvePartName.End, cuttingCurves, cuttingCurvesForBend, elementData, rebarBarType, planeDist, bendBarAtEdge);

                bentAtStartList.Add(bentAtStart);
                bentAtEndList.Add(bentAtEnd);
            }

            var checkPerimeter = elementData.GetPerimeterAndOpeningsOffsetClosedCurvesOnPlane(0, planeDist);

            var diaganalbentCurves = GetBentOrStraightCurves(bentAtStartList, bentAtEndList);


            // Backward loops let RemoveAt drop a bar without skipping the next one. Setting j to 0
            // ends the inner loop after the decrement, so a removed bar is not indexed again.
            for (int i = diaganalbentCurves.Count - 1; i >= 0; i--)
            {
                for (int j = diaganalbentCurves[i].Count - 1; j >= 0; j--)
                {
                    if (CheckIfCurveIsIntersecting(diaganalbentCurves[i][j], checkPerimeter))
                    {
                        diaganalbentCurves.RemoveAt(i);
                        j = 0;
                    }
                }
            }

            FilterCurvesByMinLength(diaganalbentCurves, minBarLength);
            return diaganalbentCurves;
        }

        /// <summary>
        /// Keeps an opening only if its width passes IsBetween(minWidth, maxWidth). The width is
        /// the larger of the summed Bottom lengths and the summed Top lengths, rounded to 4
        /// decimals. The method iterates backwards and removes from the caller's list.
        /// </summary>
        public static void FilterDoorOrWindowCurvesByWidth(List<List<RebarCurve>> rebCurves, double minWidth, double maxWidth)
        {

            for (int j = rebCurves.Count - 1; j >= 0; j--)
            {
                var widths = new List<double>();
                if (rebCurves[j].Exists(x => x.Side == PositionName.Bottom))
                {
                    var width = 0.0;
                    rebCurves[j].FindAll(x => x.Side == PositionName.Bottom).ForEach(x => { width += x.Curve.Length; });
                    widths.Add(width);
                }
                if (rebCurves[j].Exists(x => x.Side == PositionName.Top))
                {
                    var width = 0.0;
                    rebCurves[j].FindAll(x => x.Side == PositionName.Top).ForEach(x => { width += x.Curve.Length; });
                    widths.Add(width);
                }

                if (!Math.Round(widths.Max(), 4).IsBetween(minWidth, maxWidth))
                {
                    rebCurves.RemoveAt(j);
                }

            }

        }
        /// <summary>
        /// Each profile's width is the largest distance between the start points of its curves
        /// after projecting them onto a line along horDir. Profiles whose width, rounded to 4
        /// decimals, fails IsBetween are removed in place. Example: projections at 0, 2 and 5 along
        /// horDir give width 5.
        /// </summary>
        public static void FilterProfileCurveModelsByWidth(List<ProfileCurveModel> proModels, XYZ horDir, double minWidth, double maxWidth)
        {

            for (int j = proModels.Count - 1; j >= 0; j--)

            {
                var points = new List<XYZ>();

                proModels[j].AllCurves.ForEach(x => { points.Add(x.GetEndPoint(0)); });
                var horCurve = Line.CreateUnbound(points[0], horDir);
                var projectedPoints = new List<XYZ>();
                points.ForEach(x => { projectedPoints.Add(ProjectionUtils.GetPointProjected(horCurve, x)); });

                var widthsBetweenPts = new List<double>();

                // The pairs include repeats and each point with itself, which add only zeros or
                // duplicates and do not change the maximum.
                for (int k = 0; k < projectedPoints.Count - 1; k++)
                {
                    for (int h = 1; h < projectedPoints.Count; h++)
                    {
                        var width = projectedPoints[k].GetDistance(projectedPoints[h]);
                        widthsBetweenPts.Add(width);
                    }
                }

                if (!Math.Round(widthsBetweenPts.Max(), 4).IsBetween(minWidth, maxWidth))
                {
                    proModels.RemoveAt(j);
                }
            }

        }

        /// <summary>
        /// Moves curves across the wall thickness to the face chosen by coverSide. Nothing moves
        /// when coverSide is Default or matches the reference position: itemPosition for a single
        /// item (count == 1), layerPosition otherwise. curveSideDirect is the wall normal for an
        /// Internal layer and its negation otherwise; most moves go against it.
        /// </summary>
        public static List<List<Curve>> GetOffsetCurvesByCoverSideInWall(List<List<Curve>> originCurves, int count, LayerSideName coverSide, LayerSideName itemPosition,
            LayerSideName layerPosition, XYZ wallNormal, double layerWidth, double exteriorCover, double interiorCover, double originPlaneDist, double planeDist)
        {
            if (count == 1)
            {
                if (itemPosition != coverSide && (coverSide != LayerSideName.Default))
                {
                    var curveSideDirect = layerPosition == LayerSideName.Internal ? wallNormal : wallNormal.Negate();
                    if (coverSide == LayerSideName.Center)
                    {
                        // Center moves the curves by layerWidth / 2 − originPlaneDist: with a 0.8
                        // layer and originPlaneDist 0.15, they move 0.25.
                        originCurves = GetCurvesOffsetByDirection(originCurves, layerWidth / 2 - originPlaneDist, curveSideDirect.Negate());

                    }

                    else if (itemPosition == LayerSideName.Center)
                    {

                        // From a centred item to a face, the curves move by half the layer width
                        // less that face's cover. The move goes toward curveSideDirect for
                        // External and away from it for any other side.
                        curveSideDirect = coverSide == LayerSideName.External ? curveSideDirect : curveSideDirect.Negate();
                        double newCover = coverSide == LayerSideName.External ? exteriorCover : interiorCover;
                        originCurves =
                            GetCurvesOffsetByDirection(originCurves, layerWidth / 2 - newCover, curveSideDirect);


                    }
                    else
                    {
                        // The remaining cases move by the difference between planeDist and
                        // originPlaneDist.
                        originCurves = GetCurvesOffsetByDirection(originCurves, planeDist - originPlaneDist, curveSideDirect.Negate());

                    }
                }
            }
            else
            {

                if (layerPosition != coverSide && (coverSide != LayerSideName.Default))
                {
                    var curveSideDirect = layerPosition == LayerSideName.Internal ? wallNormal : wallNormal.Negate();
                    if (coverSide == LayerSideName.Center)
                    {
                        originCurves = GetCurvesOffsetByDirection(originCurves, layerWidth / 2 - originPlaneDist, curveSideDirect.Negate());

                    }
                    else
                    {
                        originCurves = GetCurvesOffsetByDirection(originCurves, planeDist - originPlaneDist, curveSideDirect.Negate());

                    }
                }
            }
            return originCurves;
        }
        /// <summary>
        /// Reorders a four-curve O bar, as built by GetOpeningMultipleOShapeCurves, so it starts at
        /// another corner. The new first curve gains barDiam / 2 at its start and the new last
        /// curve gains it at its end, while the old first and last curves give that amount back
        /// through negative LenthenCurve values. hookPosition 1, or any value other than 2, 3 or 4,
        /// leaves null entries, so the input is returned unchanged. Any exception, such as fewer
        /// than four curves, does the same.
        /// </summary>
        public static List<Curve> GetOShapeBarHookPosition(List<Curve> oShapeCurvesOrigin, double barDiam, int hookPosition)
        {
            try
            {
                Curve test2 = null;
                Curve test6 = null;
                Curve test10 = null;
                Curve test14 = null;

                

                switch (hookPosition)
                {
                    // The new order is [1, 2, 3, 0] for case 2, [2, 3, 0, 1] for case 3 and [3, 0,
                    // 1, 2] for case 4.
                    case 2:
                        test2 = oShapeCurvesOrigin[1].LenthenCurve(barDiam / 2, 0);
                        test6 = oShapeCurvesOrigin[2];
                        test10 = oShapeCurvesOrigin[3].LenthenCurve(0, -barDiam / 2);
                        test14 = oShapeCurvesOrigin[0].LenthenCurve(-barDiam / 2, barDiam / 2);
                        break;
                    case 3:
                        test2 = oShapeCurvesOrigin[2].LenthenCurve(barDiam / 2, 0);
                        test6 = oShapeCurvesOrigin[3].LenthenCurve(0, -barDiam / 2);
                        test10 = oShapeCurvesOrigin[0].LenthenCurve(-barDiam / 2, 0);
                        test14 = oShapeCurvesOrigin[1].LenthenCurve(0, barDiam / 2);
                        break;
                    case 4:
                        test2 = oShapeCurvesOrigin[3].LenthenCurve(barDiam / 2, -barDiam / 2);
                        test6 = oShapeCurvesOrigin[0].LenthenCurve(-barDiam / 2, 0);
                        test10 = oShapeCurvesOrigin[1];
                        test14 = oShapeCurvesOrigin[2].LenthenCurve(0, barDiam / 2);
                        break;
                    case 1:
                        break;
                }

                var curvesList1  = new List<Curve>() { test2, test6, test10, test14 };
                return curvesList1.Any(x=>x == null)? oShapeCurvesOrigin : curvesList1;
            }
            catch
            {
                return oShapeCurvesOrigin;

            }

        }
        /// <summary>
        /// Replaces each bar in place and returns the same list; the three-level overload does the
        /// same for each group.
        /// </summary>
        public static List<List<Curve>> GetOShapeBarHookPositions(List<List<Curve>> oCurves, double barDiam, int hookPosition)
        {
            for (int i = 0; i < oCurves.Count; i++)
            {
                oCurves[i] = GetOShapeBarHookPosition(oCurves[i], barDiam, hookPosition);
            }
            return oCurves;
        }
        public static List<List<List<Curve>>> GetOShapeBarHookPositions(List<List<List<Curve>>> oCurves, double barDiam, int hookPosition)
        {
            for (int i = 0; i < oCurves.Count; i++)
            {
             oCurves[i] = GetOShapeBarHookPositions(oCurves[i], barDiam, hookPosition);
                }
                return oCurves;
        }

        /// <summary>
        /// Returns true only when every curve is an Arc and their total length equals 2π times the
        /// first arc's radius under IsDoublesEqual. The arcs' centres are not compared. Example:
        /// radius 1 needs a total of about 6.2832.
        /// </summary>
        public static bool DoesCurvesFormACircle(List<Curve> circle)
        {
            
            if (circle.All(x => x is Arc))
            {
                var circleCenter = (circle[0] as Arc).Center;
                var circleRadius = (circle[0] as Arc).Radius;
                var totalLength = 0.0;
                circle.ForEach(x => { totalLength += x.Length; });
                var circleArea = Math.PI * 2 * circleRadius;
                    if (DoubleUtilities.IsDoublesEqual(totalLength,circleArea))
                    {
                         return true;
                    }
                    

            }
            return false;
        }
        /// <summary>
        /// Replaces an all-arc loop with four straight sides of length 2 × radius. Each side is
        /// built from the first arc's centre with GetCurveFromMidPointByDirection and moved radius
        /// to one side. The sides run along xDirect shifted toward −yDirect, along yDirect shifted
        /// toward xDirect, along −xDirect shifted toward yDirect, and along −yDirect shifted toward
        /// −xDirect. Input with any non-arc curve is returned unchanged.
        /// </summary>
        public static List<Curve> GetSquareFromCircle(List<Curve> circle, XYZ xDirect, XYZ yDirect)
        {
            if (circle.All(x => x is Arc))

            {
                var circleCenter = (circle[0] as Arc).Center;
                var circleRadius = (circle[0] as Arc).Radius;

                var circle2RightCurve = circleCenter.GetCurveFromMidPointByDirection(circleRadius * 2, xDirect);
                circle2RightCurve = OffsetCurveByDirection(circle2RightCurve, yDirect.Negate(), circleRadius);
                var circle2TopCurve = circleCenter.GetCurveFromMidPointByDirection(circleRadius * 2, yDirect);
                circle2TopCurve = OffsetCurveByDirection(circle2TopCurve, xDirect, circleRadius);
                var circle2LeftCurve = circleCenter.GetCurveFromMidPointByDirection(circleRadius * 2, xDirect.Negate());
                circle2LeftCurve = OffsetCurveByDirection(circle2LeftCurve, yDirect, circleRadius);
                var circle2BottomCurve = circleCenter.GetCurveFromMidPointByDirection(circleRadius * 2, yDirect.Negate());
                circle2BottomCurve = OffsetCurveByDirection(circle2BottomCurve, xDirect.Negate(), circleRadius);
                return new List<Curve> { circle2RightCurve, circle2TopCurve, circle2LeftCurve, circle2BottomCurve };

            }
            return circle;
        }
        /// <summary>
        /// Fits one bend leg of a cut bar inside the solid and appends it to bentBar, which is also
        /// returned. startOrEnd 0 takes the last inside segment of the leg, and 1 takes the first.
        /// If the leg's inside part is not bendLength long, a fresh leg of bendLength is built from
        /// originCutCurve's end point, and it replaces the old one if its cut is longer. The leg is
        /// added only if longer than rebarBendDiameter; a null bentPartOfCurve leaves bentBar
        /// unchanged.
        /// </summary>
        public static List<Curve> GetBentCutCurveAtOneEnd(Curve bentPartOfCurve, Curve originCutCurve, Solid solid, double bendLength, XYZ bendDirection, double minCover, double endCover, int startOrEnd, double rebarBendDiameter, List<Curve> bentBar)
        {
            if (bentPartOfCurve != null)
            {
                var bentPartCutCurve = startOrEnd == 0 ? GetCutCurvesBySolid(bentPartOfCurve, solid).Last(): GetCutCurvesBySolid(bentPartOfCurve, solid).First();
                var origCutCheckLength = !DoubleUtilities.IsDoublesEqual(bentPartCutCurve.Length, bendLength);

                if (origCutCheckLength) 
                {
                    var newCurve = originCutCurve.GetEndPoint(startOrEnd).GetCurveFromPointByDirection(bendLength, bendDirection).CreateReversed();

                    var newCurveCut = startOrEnd == 0 ? GetCutCurvesBySolid(newCurve, solid).Last(): GetCutCurvesBySolid(newCurve, solid).First();
                    if (newCurveCut.Length > bentPartCutCurve.Length)
                    {
                        bentPartCutCurve = newCurveCut;
                        bentPartOfCurve = newCurve;
                    }
                }

                // pointCheck is true when the inside part ends where the leg itself ends at index
                // startOrEnd, meaning the solid did not trim that end.
                var pointCheck = bentPartCutCurve.GetEndPoint(startOrEnd).IsTwoPointsEqual(bentPartOfCurve.GetEndPoint(startOrEnd));

                // The cover correction runs only when endCover exceeds minCover. With endCover
                // 0.15 and minCover 0.1, the difference is 0.05.
                if (endCover - minCover > 0 )                                                                                               
                {
                    if (pointCheck)                                                                                           
                    {
                        // For an untrimmed end: extend by the cover difference, cut again, then
                        // pull back by however far the extended end stuck out of the solid.
                        var newBentPartRebarCurve = startOrEnd == 0? bentPartCutCurve.LenthenCurve(endCover - minCover, 0): bentPartCutCurve.LenthenCurve( 0, endCover - minCover);

                        var newBentPartCutCurve = startOrEnd == 0 ? GetCutCurvesBySolid(newBentPartRebarCurve, solid).Last() : GetCutCurvesBySolid(newBentPartRebarCurve, solid).First();

                        double dimensionCheck = Math.Abs(newBentPartRebarCurve.GetEndPoint(startOrEnd).DistanceTo(newBentPartCutCurve.GetEndPoint(startOrEnd)));
                        if (!dimensionCheck.IsZero())
                        {
                            bentPartCutCurve = startOrEnd == 0 ? bentPartCutCurve.LenthenCurve(-dimensionCheck, 0) : bentPartCutCurve.LenthenCurve(0,-dimensionCheck);
                        }
                       

                    }
                    else
                    {
                        // For a trimmed end: shorten by the cover difference, since minCover −
                        // endCover is negative.
                        bentPartCutCurve = startOrEnd == 0 ? bentPartCutCurve.LenthenCurve(minCover - endCover, 0): bentPartCutCurve.LenthenCurve(0, minCover - endCover);
                    }
                }

                if (bentPartCutCurve != null)
                {
                    if (bentPartCutCurve.Length > rebarBendDiameter)
                    {
                        bentBar.Add(bentPartCutCurve);
                    }
                }

                
            }

            return bentBar;

           
        }

        /// <summary>
        /// Deletes hosted family instances whose type has a Remove Family parameter set to 1. The
        /// instances are taken from the element's parent host, or from the element itself when
        /// GetParentHostObject returns null. The document is regenerated once if any instance was
        /// deleted.
        /// </summary>
        public static void GetElementWithoutInserts(Element element)
        {
            var parent = element.GetParentHostObject();
            var isElementsRemoved = new List<bool>();
            if (parent != null)
            {
                var inserts = parent.GetHostObjectInserts(true);
                foreach (var id in inserts)
                {
                    var el = parent.Document.GetElement(id);
                    isElementsRemoved.Add(el.RemoveFamilyInsert());
                }}
            else
            {
                var inserts = element.GetHostedElements().ToList();
                foreach (var id in inserts)
                {
                    isElementsRemoved.Add(id.RemoveFamilyInsert());
                }
            }
            if (isElementsRemoved.Contains(true))
            {
                element.Document.Regenerate();
            }

        }
        /// <summary>
        /// Returns true once the instance's type parameter Remove Family reads 1 and deletion was
        /// called. Exceptions, including any thrown by the delete, are swallowed and toDelete keeps
        /// its value. Null or non-FamilyInstance elements give false.
        /// </summary>
        private static bool RemoveFamilyInsert(this Element insert)
        {
            var toDelete = false;
            try
            {
                
                if (insert != null)
                {
                    var parameter = (insert as FamilyInstance)?.Symbol.LookupParameter("Remove Family");
                    toDelete = parameter != null &&
                               parameter.AsInteger() == 1;
                    if (toDelete)
                    {
                        insert.DeleteElement();
                    }
                }
            }
            catch
            {
               
            }

            return toDelete;
        }
        
        public static (double vertOffset, double vertOffsetTop) GetVerticalOffsetDistsForStirrupsColumnOrBeam(BarShape barShape, RowPosition refBars,
            double elementHeight, double topCover, double botCover,
            double verDist, double mainBarDiam, double stirrupBarDiam, double bendRad, double uShapeLength, double @extension = 0, bool noHook = false)
        {
            double verOffset1;
            double verOffset2;

            // IShape90 example, row Top1: elementHeight 2, topCover 0.1, stirrupBarDiam 0.04 and
            // verDist 0.2 give 1 − 0.1 − 0.02 − 0.2 = 0.68. noHook switches between terms using
            // the main bar diameter and terms using the bend radius.
            if (barShape == BarShape.IShape90)
            {
                if (refBars == RowPosition.Top2 || refBars == RowPosition.Top3)
                {
                    verOffset1 =noHook?
                        elementHeight / 2 - topCover - verDist - stirrupBarDiam / 2:
                        elementHeight / 2 - topCover - verDist - mainBarDiam / 2 - stirrupBarDiam / 2 + bendRad;
                }
                else if (refBars is RowPosition.Top1 or RowPosition.SeatTop1 or RowPosition.SeatTop2 or RowPosition.SeatTop3)
                {
                    verOffset1 = elementHeight / 2 - topCover - stirrupBarDiam / 2 - verDist;
                }
                else if (refBars == RowPosition.Bot2 || refBars == RowPosition.Bot3)
                {
                    verOffset1 =noHook? -elementHeight / 2 + botCover + verDist + mainBarDiam + stirrupBarDiam / 2:
                        -elementHeight / 2 + botCover + verDist + mainBarDiam / 2 + 1.5 * stirrupBarDiam + bendRad;
                }
                else if (refBars == RowPosition.Bot1)
                {
                    verOffset1 = noHook
                        ? -elementHeight / 2 + botCover + verDist + 1.5 * stirrupBarDiam + mainBarDiam
                        : -elementHeight / 2 + botCover + stirrupBarDiam / 2 + verDist + 2 * bendRad + stirrupBarDiam;
                }
                else
                {
                    verOffset1 = noHook
                        ? verDist + mainBarDiam / 2 + stirrupBarDiam / 2
                        : verDist + stirrupBarDiam / 2 + bendRad;
                }


                // For IShape90 the second value does not depend on the row. It is mainBarDiam +
                // stirrupBarDiam without hooks, and 2 × bendRad + stirrupBarDiam with them.
                verOffset2 = noHook ? mainBarDiam + stirrupBarDiam : 2 * bendRad + stirrupBarDiam;
            }
            else if (verDist < 0)
            {
                // With a negative verDist, subtracting it adds distance. UShapeInverted overrides
                // the second value using uShapeLength, and for bottom rows the first value as
                // well.
                if (refBars is RowPosition.Top1 or RowPosition.Top2 or RowPosition.Top3 or RowPosition.SeatTop1
                    or RowPosition.SeatTop2 or RowPosition.SeatTop3)
                {
                    verOffset1 = elementHeight / 2 - verDist + stirrupBarDiam / 2 + mainBarDiam / 2;
                    verOffset2 = elementHeight - botCover - verDist + mainBarDiam / 2;
                    if (barShape == BarShape.UShapeInverted)
                    {
                        verOffset2 = uShapeLength - verDist + stirrupBarDiam / 2 + mainBarDiam / 2;
                    }
                }
                else
                {
                    verOffset1 = elementHeight / 2 - topCover - stirrupBarDiam / 2;
                    verOffset2 = elementHeight - topCover - verDist + mainBarDiam / 2;
                    if (barShape == BarShape.UShapeInverted)
                    {
                        verOffset1 = -elementHeight / 2 + verDist + stirrupBarDiam / 2 + mainBarDiam / 2;
                        verOffset2 = uShapeLength;
                    }
                }
            }
            else
            {
                // For a non-negative verDist, a positive @extension sets verOffset1 to H/2 +
                // @extension − stirrupBarDiam / 2 for every row. Otherwise top rows subtract
                // verDist and bottom rows do not.
                if (refBars is RowPosition.Top1 or RowPosition.Top2 or RowPosition.Top3 or RowPosition.SeatTop1
                    or RowPosition.SeatTop2 or RowPosition.SeatTop3)
                {
                    verOffset1 = @extension > 0
                        ? elementHeight / 2 + @extension - stirrupBarDiam / 2
                        : elementHeight / 2 - (topCover + stirrupBarDiam / 2) - verDist;
                    verOffset2 = @extension > 0 ? elementHeight - botCover - stirrupBarDiam + @extension
                        : elementHeight - topCover - botCover - stirrupBarDiam - verDist;
                    if (barShape == BarShape.UShapeInverted)
                    {
                        verOffset2 = @extension > 0 ? uShapeLength + @extension - stirrupBarDiam / 2 : uShapeLength;
                    } 
                }
                else
                {
                    verOffset1 = @extension > 0
                        ? elementHeight / 2 + @extension - stirrupBarDiam / 2
                        : elementHeight / 2 - (topCover + stirrupBarDiam / 2);
                    verOffset2 = @extension > 0 ? elementHeight - botCover - stirrupBarDiam + @extension
                        : elementHeight - topCover - botCover - stirrupBarDiam - verDist;
                    // For UShapeInverted bottom rows without @extension, verOffset1 starts near
                    // the bottom: −H/2 + botCover + 1.5 × stirrupBarDiam + verDist + mainBarDiam.
                    if (barShape == BarShape.UShapeInverted)
                    {
                        verOffset1 = @extension > 0? 
                            elementHeight / 2 + @extension - stirrupBarDiam / 2:
                            -elementHeight / 2 + botCover + stirrupBarDiam * 1.5 + verDist + mainBarDiam;
                        verOffset2 = @extension > 0 ? uShapeLength + @extension - stirrupBarDiam / 2 : uShapeLength; 
                    }
                }
            }
            return (verOffset1, verOffset2);
        }
    }
}
