/*
 * Builds the centre-line curves of support reinforcement for a concrete beam: straight bars, or
 * three-segment U bars that either lie across the height (UShape) or are turned to lie across the
 * width (UShape90). The constructor copies the settings and section sizes once, adding half a bar
 * diameter to every cover so covers are measured to the bar axis. GetSupportMultipleCurves is the
 * only public entry: it finds the support faces crossing the beam axis within a search range,
 * builds one template bar per face, repeats it across the section by count or spacing, adapts U
 * bars to L and T outlines, then clips every bar against the beam solid. The face search fills
 * _centerPts and appends to _facePtsParameters, and the later steps read both by the same index,
 * so they must run after it on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using SolleRen.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop;
using SolleRen.Geometry;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SolleRen.Utilities;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.BeamTools.BeamSupportReinforcement
{
    /// <summary>
    /// Creates reinforcement curves for beam supports
    /// </summary>
    public class BeamSupportCurvesCreator
    {
        #region Fields

        /// <summary>
        /// Position name of face which host the reinforcement curves
        /// </summary>
        private readonly PositionName _facePostition;
        /// <summary>
        /// Minimum distance to search support
        /// </summary>
        private readonly double _minSearchDist;
        /// <summary>
        /// Maximum distance to search support
        /// </summary>
        private readonly double _maxSearchDist;
        /// <summary>
        /// Shape of reinforcement
        /// </summary>
        private readonly BarShape _barShape;
        /// <summary>
        /// Type of reinforcement rebar
        /// </summary>
        private readonly Autodesk.Revit.DB.Structure.RebarBarType _rebarBarType;
        /// <summary>
        /// Rebar length
        /// </summary>
        private readonly double _barLength;
        /// <summary>
        /// Length of rebar extended from line between supports to rebar start point
        /// </summary>
        private readonly double _extendDist;
        /// <summary>
        /// Space for anchorage
        /// </summary>
        private readonly double _ancLength;
        /// <summary>
        /// Cover of rebar end
        /// </summary>
        /// <remarks>Censored by the rebar diameter</remarks>
        private readonly double _endCover;
        /// <summary>
        /// Condition for the direction of layout
        /// </summary>
        private readonly LayoutDirection _layoutDirection;
        /// <summary>
        /// Quantity of bars
        /// </summary>
        private readonly int _count;
        /// <summary>
        /// Bar spacing
        /// </summary>
        private readonly double _spacing;
        /// <summary>
        /// Top cover
        /// </summary>
        /// <remarks>Censored by the rebar diameter</remarks>
        private readonly double _topCover;
        /// <summary>
        /// Bottom cover
        /// </summary>
        /// <remarks>Censored by the rebar diameter</remarks>
        private readonly double _bottomCover;
        /// <summary>
        /// Left cover
        /// </summary>
        /// <remarks>Censored by the rebar diameter</remarks>
        private readonly double _leftCover;
        /// <summary>
        /// Right cover
        /// </summary>
        /// <remarks>Censored by the rebar diameter</remarks>
        private readonly double _rightCover;
        /// <summary>
        /// Collection of beam data
        /// </summary>
        private readonly BeamDataCollector _elementData;
        /// <summary>
        /// Type of beam - rectangular, T, L, etc.
        /// </summary>
        private readonly SectionShape _beamType;
        /// <summary>
        /// Normal direction of beam
        /// </summary>
        private readonly XYZ _normal;
        /// <summary>
        /// The direction the beam is facing
        /// </summary>
        private readonly XYZ _facingDirect;
        /// <summary>
        /// Beam handle direction
        /// </summary>
        private readonly XYZ _handleDirect;
        /// <summary>
        /// Beam height
        /// </summary>
        private readonly double _height;
        /// <summary>
        /// Beam width
        /// </summary>
        private readonly double _width;
        /// <summary>
        /// Height of T-beam flange
        /// </summary>
        private readonly double _flangeHeight;
        /// <summary>
        /// Width of T-beam flange
        /// </summary>
        private readonly double _flangeWidth;
        /// <summary>
        /// Height of T-beam web
        /// </summary>
        private readonly double _webHeight;
        /// <summary>
        /// Width of T-beam web
        /// </summary>
        private readonly double _webWidth;
        /// <summary>
        /// List points of faces
        /// </summary>
        private List<double> _facePtsParameters = new List<double>();
        /// <summary>
        /// Dictionary with points of faces and their position name
        /// </summary>
        private Dictionary<XYZ, PositionName> _centerPts = new Dictionary<XYZ, PositionName>();
        /// <summary>
        /// Length of beam
        /// </summary>
        private double _beamLength;
        /// <summary>
        /// Diameter of rebar
        /// </summary>
        private readonly double _barDiam;

        #endregion

        #region Constructors

        /// <summary>
        /// Model with data to create reinforcement of beam support
        /// </summary>
        /// <param name="elementData">Data of host element</param>
        /// <param name="config">Reinforcemen config</param>
        /// <param name="rebarBarType">Type of reinforcement rebar</param>
        public BeamSupportCurvesCreator(BeamDataCollector elementData, SupportItemInConfig config, Autodesk.Revit.DB.Structure.RebarBarType rebarBarType)
        {
            _facePostition = config.FacePosition;
            _minSearchDist = config.MinSearchDist;
            _maxSearchDist = config.MaxSearchDist;
            _barShape = config.BarShape;
            _rebarBarType = rebarBarType;
            // A null bar type gives a diameter of zero, so every half-diameter term below, in
            // covers and in U-bar leg lengths, then adds or removes nothing.
            _barDiam = _rebarBarType?.BarModelDiameter ?? 0;
            _barLength = config.BarLength;
            _extendDist = config.ExtendDist;
            _ancLength = config.AnchorageLength;
            // Half the diameter is added so the end cover is measured to the bar axis: a
            // configured cover of 0.04 with a 0.02 bar gives 0.05.
            _endCover = config.EndCover + _barDiam / 2;
            _layoutDirection = config.LayoutDirection;
            _count = config.Count;
            _spacing = config.Spacing;
            // The side covers get the same half-diameter increase; later code tests whether
            // _bottomCover minus half a diameter is zero to tell that no bottom cover was
            // configured.
            _topCover = config.TopCover + _barDiam / 2;
            _bottomCover = config.BottomCover + _barDiam / 2;
            _leftCover = config.LeftCover + _barDiam / 2;
            _rightCover = config.RightCover + _barDiam / 2;
            _elementData = elementData;
            // Section shape, orientation vectors and nominal sizes are copied once; the offsets
            // below move across the width along _facingDirect, across the height along _normal,
            // and along the beam axis along _handleDirect.
            _beamType = _elementData.BeamType;
            _normal = _elementData.Normal;
            _facingDirect = _elementData.FacingDirect;
            _handleDirect = _elementData.HandleDirect;
            _height = _elementData.Height;
            _width = _elementData.Width;
            _flangeHeight = _elementData.FlangeHeight;
            _flangeWidth = _elementData.FlangeWidth;
            _webHeight = _elementData.WebHeight;
            _webWidth = _elementData.WebWidth;
        }

        #endregion

        #region Methods

        #region Private Methods

        /// <summary>
        /// Gets the center point of the start and end face by the width and height of the beam
        /// </summary>
        /// <returns>The dictionary with the center point of the start and end face and their position names</returns>
        private Dictionary<XYZ, PositionName> GetBeamEndFaceCenterPoint()
        {
            Dictionary<XYZ, PositionName> selectedCenterPt = new Dictionary<XYZ, PositionName>();
            // A reference point on the beam axis; the unbound line through it along _handleDirect
            // is the axis that every face centre is projected onto.
            XYZ centerPt = _elementData.GetFaceCenterPointByWidthHeight();

            Curve handleLine = Line.CreateUnbound(centerPt, _handleDirect);
            Transform identityTransform = Transform.Identity;
            // Faces of the beam's own solid, searched with an identity transform, so their normals
            // are read in the solid's own coordinates.
            List<Face> allFaces = _elementData.InstanceSolid.Faces.Cast<Face>().ToList();
            // Start faces look against the handle direction and end faces along it; a beam with
            // steps or notches can give several of each, and every one becomes a candidate
            // support.
            List<Face> startFaces = FaceUtils.FindFacesByDirection(_handleDirect.Negate(), identityTransform, allFaces, true);
            List<Face> endFaces = FaceUtils.FindFacesByDirection(_handleDirect, identityTransform, allFaces, true);

            List<XYZ> startCenterPts = new List<XYZ>();
            List<XYZ> endCenterPts = new List<XYZ>();

            // If the elements is in perpendicular system, checking in another approach to get faces
            if (!startFaces.Any())
            {
                // Fallback when the direction search finds nothing: keeps every face whose normal
                // points to the side of the negated handle direction rather than exactly along it.
                startFaces = allFaces.Where(face => face.GetNormal().IsVectorPointingToSide(_handleDirect.Negate())).ToList();
            }
            if (!endFaces.Any())
            {
                // Same fallback for end faces, using the handle direction itself.
                endFaces = allFaces.Where(face => face.GetNormal().IsVectorPointingToSide(_handleDirect)).ToList();
            }

            // Each face centre is projected onto the axis line so that distances between faces are
            // measured along the beam axis only, whatever the face's position in the section.
            startFaces.ForEach(x => { startCenterPts.Add(x.GetFaceCenter()); });
            endFaces.ForEach(x => { endCenterPts.Add(x.GetFaceCenter()); });

            for (int i = 0; i < startCenterPts.Count; i++)
            {
                startCenterPts[i] = ProjectionUtils.GetPointProjected(handleLine, startCenterPts[i]);
            }
            for (int i = 0; i < endCenterPts.Count; i++)
            {
                endCenterPts[i] = ProjectionUtils.GetPointProjected(handleLine, endCenterPts[i]);
            }

            // Sorting by distance from the reference point, farthest first, puts the outermost
            // start face and the outermost end face at index 0. At least one face must be found on
            // each side, since both lists are read at index 0 just below.
            startCenterPts = startCenterPts.OrderByDescending(x => x.DistanceTo(centerPt)).ToList();
            endCenterPts = endCenterPts.OrderByDescending(x => x.DistanceTo(centerPt)).ToList();

            XYZ firstStartCenterPt = startCenterPts[0];
            XYZ firstEndCenterPt = endCenterPts[0];

            // The distance between the two outermost faces is used as the beam length that turns
            // face distances into normalized parameters from 0 to 1.
            _beamLength = firstEndCenterPt.DistanceTo(firstStartCenterPt);

            double distToFace = 0;

            // A face is selected only when its distance from the outermost face on its own side,
            // rounded to 5 decimals, lies in the closed range from _minSearchDist to
            // _maxSearchDist. The outermost face has distance 0, so it is kept only when the
            // minimum is 0 or less.
            if (_facePostition == PositionName.Start)
            {
                foreach (var startCenterPoint in startCenterPts)
                {
                    distToFace = Math.Round(startCenterPoint.DistanceTo(firstStartCenterPt), 5);
                    if (distToFace >= _minSearchDist && distToFace <= _maxSearchDist)
                    {
                        selectedCenterPt.Add(startCenterPoint, PositionName.Start);
                        // Start faces are parameterized from the start: with a length of 10, a
                        // face 2 from the outermost start face gets 0.2, and the outermost face
                        // itself gets 0.
                        _facePtsParameters.Add(distToFace / _beamLength);
                    }
                }
            }
            else if (_facePostition == PositionName.End)
            {
                foreach (var endCenterPoint in endCenterPts)
                {
                    distToFace = Math.Round(endCenterPoint.DistanceTo(firstEndCenterPt), 5);
                    if (distToFace >= _minSearchDist && distToFace <= _maxSearchDist)
                    {
                        selectedCenterPt.Add(endCenterPoint, PositionName.End);
                        // End faces count back from the end: with a length of 10, a face 2 from
                        // the outermost end face gets (10 - 2) / 10 = 0.8, and the outermost end
                        // face gets 1.
                        _facePtsParameters.Add((_beamLength - distToFace) / _beamLength);
                    }
                }
            }
            else if (_facePostition == PositionName.StartAndEnd)
            {
                // Start faces are added before end faces, so the dictionary entries and the
                // parameter list entries are appended in the same order and can be matched by
                // index.
                foreach (var startCenterPoint in startCenterPts)
                {
                    distToFace = Math.Round(startCenterPoint.DistanceTo(firstStartCenterPt), 5);
                    if (distToFace >= _minSearchDist && distToFace <= _maxSearchDist)
                    {
                        selectedCenterPt.Add(startCenterPoint, PositionName.Start);
                        _facePtsParameters.Add(distToFace / _beamLength);
                    }
                }
                foreach (var endCenterPoint in endCenterPts)
                {
                    distToFace = Math.Round(endCenterPoint.DistanceTo(firstEndCenterPt), 5);
                    if (distToFace >= _minSearchDist && distToFace <= _maxSearchDist)
                    {
                        selectedCenterPt.Add(endCenterPoint, PositionName.End);
                        _facePtsParameters.Add((_beamLength - distToFace) / _beamLength);
                    }
                }
            }

            // Each key is a projected face centre on the axis; its value tells later steps which
            // way the bar must point into the beam.
            return selectedCenterPt;
        }

        /// <summary>
        /// Creates original lines of reinforcement for beam supports
        /// </summary>
        /// <returns>List of original lines of reinforcement</returns>
        private List<List<Curve>> GetSupportOriginCurves()
        {
            // Runs the face search first; it refills _centerPts and appends to _facePtsParameters,
            // and this loop and GetSupportMultipleOriginCurves both pair entry j of one with entry
            // j of the other.
            _centerPts = GetBeamEndFaceCenterPoint();
            List<List<Curve>> origin = new List<List<Curve>>();

            for (int j = 0; j < _centerPts.Count; j++)
            {
                // The section is sampled just inside the beam beyond the support face: 1% further
                // along for start faces and 1% less for end faces, so 0.2 becomes 0.202 and 0.8
                // becomes 0.792. A start face at parameter 0 stays at 0.
                double paramToFind = _centerPts.ElementAt(j).Value == PositionName.Start ? _facePtsParameters[j] * 1.01 : _facePtsParameters[j] * 0.99;
                // Width and height are read at the sampled parameter, so a beam whose section
                // changes along its length gives the size next to that support rather than the
                // nominal size.
                double beamCurrentWidth = _elementData.GetElementInstanceWidthAtParameter(paramToFind);
                double beamCurrentHeight = _elementData.GetElementInstanceHeightAtParameter(paramToFind);
                // The face centre is projected onto an axis line through the sampled section's
                // centre, giving a base point that follows that section and still lies in the
                // support face's position along the beam.
                XYZ originCenterPoint = ProjectionUtils.GetPointProjected(
                    Line.CreateUnbound(_elementData.GetFaceCenterPointByWidthHeightAtParam(paramToFind), _handleDirect),
                    _centerPts.ElementAt(j).Key);
                
                if (_barShape == BarShape.UShape || _barShape == BarShape.UShape90)
                {
                    // UShape starts at the side reached by moving half the width along the negated
                    // facing direction, then down the negated normal by half the height less the
                    // bottom cover. UShape90 instead stops inside the right cover across the width
                    // and goes the full half height, because its copies are later spread along
                    // _normal.
                    double distToStartCenter = _barShape == BarShape.UShape ? beamCurrentWidth / 2 : beamCurrentWidth / 2 - _rightCover;
                    double distToClosestFaceCenter = _barShape == BarShape.UShape ? beamCurrentHeight / 2 - _bottomCover : beamCurrentHeight / 2;
                    XYZ pt = PointUtils.OffsetPoint(originCenterPoint, distToStartCenter, _facingDirect.Negate());
                    pt = PointUtils.OffsetPoint(pt, distToClosestFaceCenter, _normal.Negate());
                    // The face's position name picks the inward direction and the segment order of
                    // the template bar.
                    List<Curve> originUShapeBarCurve = GetUShapeBar(pt, _centerPts.ElementAt(j).Value);
                    origin.Add(originUShapeBarCurve);
                }
                else if (_barShape == BarShape.Straight)
                {
                    // A bottom cover equal to half a diameter means the configured bottom cover
                    // was zero; the bar then sits at the top cover on the _normal side, otherwise
                    // at the bottom cover on the negated side.
                    double distCover = (_bottomCover - _barDiam / 2).IsZero() ? _topCover : _bottomCover;
                    double distToClosestSupFaceCenter = beamCurrentHeight / 2 - distCover;
                    XYZ distToClosestSupFaceCenterDir = (_bottomCover - _barDiam / 2).IsZero() ? _normal : _normal.Negate();
                    // Straight bars start at the side reached along the negated facing direction;
                    // spreading the copies along _facingDirect later moves them across the width.
                    XYZ pt = PointUtils.OffsetPoint(originCenterPoint, beamCurrentWidth / 2, _facingDirect.Negate());
                    pt = PointUtils.OffsetPoint(pt, distToClosestSupFaceCenter, distToClosestSupFaceCenterDir);
                    List<Curve> originStraightBarCurve = GetStraightBar(pt, _centerPts.ElementAt(j).Value);
                    origin.Add(originStraightBarCurve);
                }
            }
            // One template bar per selected face, in the same order as _centerPts, so index i in
            // the next method still matches.
            return origin;
        }
        
        /// <summary>
        /// Gets multiple original curves by count or spacing
        /// </summary>
        /// <returns>List of original curves</returns>
        private List<List<List<Curve>>> GetSupportMultipleOriginCurves()
        {
            // Template bars from GetSupportOriginCurves; index i below also addresses _centerPts
            // and _facePtsParameters, which that call has just filled.
            List<List<Curve>> originalCurves = GetSupportOriginCurves();
            List<List<List<Curve>>> multipleOriginCurves = new List<List<List<Curve>>>();
            // True for UShape and Straight, whose copies are spread across the section width;
            // false for UShape90, whose copies are spread across the height.
            bool isSupStraight = _barShape == BarShape.UShape || _barShape == BarShape.Straight;
            for (int i = 0; i < originalCurves.Count; i++)
            {
                // Height at which the width is sampled for straight bars: the top cover line
                // (height less top cover) when no bottom cover was configured, otherwise the
                // bottom cover line, matching where GetSupportOriginCurves placed the bar.
                double distCover = (_bottomCover - _barDiam / 2).IsZero() ? _height - _topCover : _bottomCover;
                double paramToFind = _centerPts.ElementAt(i).Value == PositionName.Start ? _facePtsParameters[i] * 1.01 : _facePtsParameters[i] * 0.99;
                // Straight bars take the width at their own height, which for T or L sections can
                // differ from the overall width; U bars take the overall width at that parameter.
                double supportWidth = _barShape == BarShape.Straight ? _elementData.GetElementInstanceWidthAyHeightAtParameter(paramToFind, distCover) : _elementData.GetElementInstanceWidthAtParameter(paramToFind);
                double supportHeight = _elementData.GetElementInstanceHeightAtParameter(paramToFind);
                // Span along which the copies are spread: the width for UShape and Straight, the
                // height for UShape90.
                double availableWidth = isSupStraight ? supportWidth : supportHeight;
                double occupiedWidth;
                // Span the requested bars would occupy between the first and last axis: four bars
                // at spacing 15 need 3 * 15 = 45. A count of 0 gives a negative value, which the
                // count checks below keep from being used.
                double remainWidth = (_count - 1) * _spacing;
                double offsetFromStartEdge;
                
                if (_layoutDirection == LayoutDirection.TopToBottom)
                {
                    // TopToBottom starts from the far edge of the span less the left or top cover;
                    // the copies later step back from there toward the near edge.
                    offsetFromStartEdge = isSupStraight ? availableWidth - _leftCover : availableWidth - _topCover;
                }
                else
                {
                    // Other directions start at the right or bottom cover; BottomToTop replaces
                    // this start below with a centred one.
                    offsetFromStartEdge = isSupStraight ? _rightCover : _bottomCover;
                }

                if (_layoutDirection == LayoutDirection.BottomToTop)
                {
                    if (_count != 0)
                    {
                        // The requested span is clamped to the room between two equal covers (the
                        // right or bottom cover used on both sides). With an available 60, cover 5
                        // and four bars at 15, the room is 50 and the span 45; 45 is a whole
                        // number of spacings, so the start becomes (60 - 45) / 2 = 7.5, centring
                        // the group.
                        occupiedWidth = isSupStraight ? remainWidth <= availableWidth - 2 * _rightCover ? remainWidth : availableWidth - 2 * _rightCover : remainWidth <= availableWidth - 2 * _bottomCover ? remainWidth : availableWidth - 2 * _bottomCover;
                        if (occupiedWidth % _spacing != 0)
                        {
                            // A span that isn't a whole number of spacings is rounded down to one
                            // that is before centring: a span of 50 with spacing 15 becomes 45,
                            // again giving a start of 7.5 in a 60 span.
                            double roundedOccupiedWidth = Math.Floor(occupiedWidth / _spacing) * _spacing;
                            offsetFromStartEdge = (availableWidth - roundedOccupiedWidth) / 2;
                        }
                        else
                        {
                            offsetFromStartEdge = (availableWidth - occupiedWidth) / 2;
                        }
                    }
                    else
                    {
                        // With no count the whole room between covers is used; when it already
                        // divides exactly by the spacing, the start stays at the cover chosen
                        // above instead of being centred.
                        occupiedWidth = isSupStraight ? availableWidth - 2 * _rightCover : availableWidth - 2 * _bottomCover;
                        if (occupiedWidth % _spacing != 0)
                        {
                            double roundedOccupiedWidth = Math.Floor(occupiedWidth / _spacing) * _spacing;
                            offsetFromStartEdge = (availableWidth - roundedOccupiedWidth) / 2;
                        }
                    }
                }
                else
                {
                    if (_count != 0 && _layoutDirection != LayoutDirection.ByCount)
                    {
                        // Other non-ByCount directions clamp the requested span to the room
                        // between the two different covers, e.g. width 60 with left 5 and right 8
                        // allows at most 47.
                        occupiedWidth = isSupStraight ? remainWidth <= supportWidth - _leftCover - _rightCover ? remainWidth : supportWidth - _leftCover - _rightCover : remainWidth <= supportHeight - _bottomCover - _topCover ? remainWidth : supportHeight - _bottomCover - _topCover;
                    }
                    else
                    {
                        // ByCount, or a zero count, uses the full room between the two covers.
                        occupiedWidth = isSupStraight ? availableWidth - _rightCover - _leftCover : availableWidth - _bottomCover - _topCover;
                    }
                }

                // ByCount with a non-zero count hands the span and count to RangeByCount;
                // otherwise Range gets the span and spacing, with the bar diameter as third
                // argument for ByCount and the spacing again for the other directions.
                IEnumerable<double> multipleCurveWidths = _layoutDirection == LayoutDirection.ByCount ? 
                    _count != 0 ? CurveShapeGenerator.RangeByCount(occupiedWidth, _count) :
                    CurveShapeGenerator.Range(occupiedWidth, _spacing, _barDiam) :
                    CurveShapeGenerator.Range(occupiedWidth, _spacing, _spacing);
                // Copies move along _facingDirect for UShape and Straight and along _normal for
                // UShape90, matching the span chosen above.
                XYZ dirOffset = _barShape == BarShape.UShape || _barShape == BarShape.Straight ? _facingDirect :
                    _normal;
                // The template is first moved by the start offset in the un-negated direction; for
                // TopToBottom that puts it at the far edge, and the copy steps then run back the
                // other way.
                List<Curve> originCurves = CurveShapeGenerator.GetCurvesOffsetByDirection(originalCurves[i], offsetFromStartEdge, dirOffset);
                if (_layoutDirection == LayoutDirection.TopToBottom)
                {
                    dirOffset = dirOffset.Negate();
                }

                List<List<Curve>> curveGroup = new List<List<Curve>>();
                foreach (var multipleCurveWidth in multipleCurveWidths)
                {
                    List<Curve> multipleCurves = CurveShapeGenerator.GetCurvesOffsetByDirection(originCurves, multipleCurveWidth, dirOffset);
                    // Section outline adjustments apply only where the sampled section has the
                    // nominal width and height, and never to straight bars.
                    if (supportWidth.IsDoublesEqual(_width) && supportHeight.IsDoublesEqual(_height) && _barShape != BarShape.Straight)
                    {
                        // The copy's step and the group's start offset let AdjustCurvesByBeamType
                        // work out where this bar sits within the section.
                        multipleCurves = AdjustCurvesByBeamType(multipleCurves, multipleCurveWidth, offsetFromStartEdge);
                    }
                    curveGroup.Add(multipleCurves);
                }
                // The result is indexed by support, then by bar, then by the curves of one bar.
                multipleOriginCurves.Add(curveGroup);
            }

            return multipleOriginCurves;
        }

        /// <summary>
        /// Gets multiple curves by count or spacing
        /// </summary>
        /// <returns>List of multiple curves</returns>
        public List<List<List<Curve>>> GetSupportMultipleCurves()
        {
            // Template building, spreading and clipping run in this order on every call, each
            // reading the state filled by the face search.
            var multipleOriginCurves = GetSupportMultipleOriginCurves();
            List<List<List<Curve>>> curvesGroup;
            // Zero extension clips every segment to the solid and applies end covers; a non-zero
            // extension keeps each leg's inner end as built and only takes its other end from the
            // clipping.
            if (_extendDist.IsZero())
            {
                curvesGroup = GetCutCurves(multipleOriginCurves, _elementData.InstanceSolid);
            }
            else
            {
                curvesGroup = GetCutExtendedCurves(multipleOriginCurves, _elementData.InstanceSolid);
            }
            
            // The clipped groups are regrouped by length and then by distance before being
            // returned.
            return CurveShapeGenerator.GetCurvesGroupByDistance(CurveShapeGenerator.GetCurvesGroupByLength(curvesGroup));
        }

        /// <summary>
        /// Gets the curves of a straight or U-shaped bar
        /// </summary>
        /// <param name="startPt">Startpoint</param>
        /// <param name="facePostition">Position name of face support</param>
        /// <returns>List of bar curve</returns>
        private List<Curve> GetUShapeBar(XYZ startPt, PositionName facePostition)
        {
            // Inward direction: along the handle from a start face, against it from an end face.
            XYZ direction = facePostition == PositionName.End ? _handleDirect.Negate() : _handleDirect;
            double firstSegmentLength;
            if (!_extendDist.IsZero())
            {
                // With extension the base moves ancLength inward and each leg is extendDist +
                // ancLength - d/2 long, so the corner lies extendDist - d/2 outside the base
                // point. Example: anc 0.5, extend 0.3, d 0.02 gives a free end 0.5 inside, a leg
                // of 0.79, and a corner 0.29 outside.
                firstSegmentLength = _extendDist + _ancLength - _barDiam / 2;
                startPt = PointUtils.OffsetPoint(startPt, _ancLength, direction);
            }
            else
            {
                // Without extension the legs are barLength - d/2 long and the corner lands at the
                // end cover: barLength 1.0, d 0.02 and end cover 0.05 give a leg of 0.99, a free
                // end 1.04 inside and a corner 0.05 inside.
                firstSegmentLength = _barLength - _barDiam / 2;
                startPt = PointUtils.OffsetPoint(startPt, _endCover + firstSegmentLength, direction);
            }
            // The middle segment spans the nominal section between covers: the height along
            // _normal for UShape, the width along _facingDirect for UShape90, not the sampled size
            // at the support.
            double secondSegmentLength = _barShape == BarShape.UShape ? _height - _bottomCover - _topCover :
                 _width - _leftCover - _rightCover;
            XYZ secondDirect = _barShape == BarShape.UShape ? _normal : _facingDirect;
            // Points run from the free end of the first leg to corner B, across to corner C, then
            // back out to the free end D.
            XYZ ptB = PointUtils.OffsetPoint(startPt, firstSegmentLength, direction.Negate());
            XYZ ptC = PointUtils.OffsetPoint(ptB, secondSegmentLength, secondDirect);
            XYZ ptD = PointUtils.OffsetPoint(ptC, firstSegmentLength, direction);
            Curve firstCurve, secondCurve, thirdCurve;
            // For end faces the segments are listed from D back to the start point, reversing both
            // order and direction; the clipping methods rely on index 0 and the last index being
            // legs and index 1 being the middle segment in either case.
            if (facePostition == PositionName.End)
            {
                firstCurve = Line.CreateBound(ptD, ptC);
                secondCurve = Line.CreateBound(ptC, ptB);
                thirdCurve = Line.CreateBound(ptB, startPt);
            }
            else
            {
                firstCurve = Line.CreateBound(startPt, ptB);
                secondCurve = Line.CreateBound(ptB, ptC);
                thirdCurve = Line.CreateBound(ptC, ptD);
            }
            return new List<Curve> { firstCurve, secondCurve, thirdCurve };
        }

        /// <summary>
        /// Gets the curves of a straight or U-shaped bar
        /// </summary>
        /// <param name="startPt">Startpoint</param>
        /// <param name="facePostition">Position name of face support</param>
        /// <returns>List of bar curve</returns>
        private List<Curve> GetStraightBar(XYZ startPt, PositionName facePostition)
        {
            // Same inward direction rule as for U bars.
            XYZ direction = facePostition == PositionName.End ? _handleDirect.Negate() : _handleDirect;
            double firstSegmentLength;
            if (!_extendDist.IsZero())
            {
                // No half-diameter deduction for straight bars: with extension the bar is
                // extendDist + ancLength long starting ancLength inside, so its outer end is
                // extendDist outside the base point.
                firstSegmentLength = _extendDist + _ancLength;
                startPt = PointUtils.OffsetPoint(startPt, _ancLength, direction);
            }
            else
            {
                // Without extension the bar is barLength long starting endCover + barLength
                // inside, so its near end stops exactly at the end cover.
                firstSegmentLength = _barLength;
                startPt = PointUtils.OffsetPoint(startPt, _endCover + firstSegmentLength, direction);
            }
            // The single curve is built from the inner point back toward the support face.
            Curve curve = CurveUtils.GetCurveFromPointByDirection(startPt, firstSegmentLength, direction.Negate());
            return new List<Curve> { curve };
        }

        /// <summary>
        /// Adjusts curves by beam type
        /// </summary>
        /// <param name="originBar"></param>
        /// <param name="dist">Distance to selected starting point</param>
        /// <param name="startOffset">Distance to adjust supports</param>
        /// <returns></returns>
        private List<Curve> AdjustCurvesByBeamType(List<Curve> originBar, double dist, double startOffset)
        {
            // dist is turned into a position measured from the left or bottom cover line.
            // TopToBottom mirrors it within the span between covers: width 60 with covers 5 and 5
            // and a step of 10 gives 60 - 5 - 5 - 10 = 40.
            if (_layoutDirection == LayoutDirection.TopToBottom)
            {
                if (_barShape == BarShape.UShape)
                {
                    dist = _width - _leftCover - _rightCover - dist;
                }
                else if (_barShape == BarShape.UShape90)
                {
                    dist = _height - _bottomCover - _topCover - dist;
                }
            }
            else if (_layoutDirection == LayoutDirection.BottomToTop)
            {
                if (_barShape == BarShape.UShape)
                {
                    // BottomToTop adds the group's start offset less the cover: start 7.5, cover 5
                    // and step 15 give 17.5.
                    dist += startOffset - _leftCover;
                }
                else if (_barShape == BarShape.UShape90)
                {
                    dist += startOffset - _bottomCover;
                }
            }
            // True when the middle segment runs along _normal or _facingDirect; end-face bars have
            // it reversed, which swaps which end of the middle segment and which leg the section
            // cases change. Reading index 1 needs a three-curve bar, which every U template has.
            var isLaterVecNormalOrFacing = originBar[1].GetVectorOfCurve().IsVectorsEqual(_normal) ||
                                           originBar[1].GetVectorOfCurve().IsVectorsEqual(_facingDirect);
            switch (_beamType)
            {
                // LLeft UShape bars past the web span have one end of the middle segment changed
                // by _webHeight and the leg at that end moved along the negated normal by the same
                // amount, so leg and segment end are moved together.
                case SectionShape.LLeft:
                    if (_barShape == BarShape.UShape)
                    {
                        double webRange = _webWidth - _leftCover - _rightCover;
                        if (dist > webRange)
                        {
                            if (isLaterVecNormalOrFacing)
                            {
                                originBar[1] = CurveUtils.LenthenCurve(originBar[1], 0, -_webHeight);
                                originBar[2] = CurveShapeGenerator.OffsetCurveByDirection(originBar[2], _normal.Negate(), _webHeight);
                            }
                            else
                            {
                                originBar[1] = CurveUtils.LenthenCurve(originBar[1], -_webHeight, 0);
                                originBar[0] = CurveShapeGenerator.OffsetCurveByDirection(originBar[0], _normal.Negate(), _webHeight);
                            }
                        }
                    }
                    else if (_barShape == BarShape.UShape90)
                    {
                        // LLeft UShape90 bars past the flange height span get the same treatment
                        // by _flangeWidth along the negated facing direction.
                        double flangeRange = _flangeHeight - _bottomCover - _topCover;
                        if (dist > flangeRange)
                        {
                            if (isLaterVecNormalOrFacing)
                            {
                                originBar[1] = CurveUtils.LenthenCurve(originBar[1], 0, -_flangeWidth);
                                originBar[2] = CurveShapeGenerator.OffsetCurveByDirection(originBar[2], _facingDirect.Negate(), _flangeWidth);
                            }
                            else
                            {
                                originBar[1] = CurveUtils.LenthenCurve(originBar[1], -_flangeWidth, 0);
                                originBar[0] = CurveShapeGenerator.OffsetCurveByDirection(originBar[0], _facingDirect.Negate(), _flangeWidth);
                            }
                        }
                    }
                    break;
                // LLeft180 tests the other side (dist below _flangeWidth, no cover deducted),
                // changes the opposite end of the middle segment and moves the leg along the
                // positive normal.
                case SectionShape.LLeft180:
                    if (_barShape == BarShape.UShape)
                    {
                        double flangeWidth = _flangeWidth;
                        if (dist < flangeWidth)
                        {
                            if (isLaterVecNormalOrFacing)
                            {
                                originBar[1] = CurveUtils.LenthenCurve(originBar[1], -_webHeight, 0);
                                originBar[0] = CurveShapeGenerator.OffsetCurveByDirection(originBar[0], _normal, _webHeight);
                            }
                            else
                            {
                                originBar[1] = CurveUtils.LenthenCurve(originBar[1], 0, -_webHeight);
                                originBar[2] = CurveShapeGenerator.OffsetCurveByDirection(originBar[2], _normal, _webHeight);
                            }
                        }
                    }
                    else if (_barShape == BarShape.UShape90)
                    {
                        // UShape90 bars below _webHeight change the opposite end by _flangeWidth
                        // and move that leg along the positive facing direction.
                        double webHeight = _webHeight;
                        if (dist < webHeight)
                        {
                            if (isLaterVecNormalOrFacing)
                            {
                                originBar[1] = CurveUtils.LenthenCurve(originBar[1], -_flangeWidth, 0);
                                originBar[0] = CurveShapeGenerator.OffsetCurveByDirection(originBar[0], _facingDirect, _flangeWidth);
                            }
                            else
                            {
                                originBar[1] = CurveUtils.LenthenCurve(originBar[1], 0, -_flangeWidth);
                                originBar[2] = CurveShapeGenerator.OffsetCurveByDirection(originBar[2], _facingDirect, _flangeWidth);
                            }
                        }
                    }
                    break;
                // LRight UShape bars before _flangeWidth change the middle segment end and leg
                // exactly as LLeft does past its web span.
                case SectionShape.LRight:
                    if (_barShape == BarShape.UShape)
                    {
                        double flangeWidth = _flangeWidth;
                        if (dist < flangeWidth)
                        {
                            if (isLaterVecNormalOrFacing)
                            {
                                originBar[1] = CurveUtils.LenthenCurve(originBar[1], 0, -_webHeight);
                                originBar[2] = CurveShapeGenerator.OffsetCurveByDirection(originBar[2], _normal.Negate(), _webHeight);
                            }
                            else
                            {
                                originBar[1] = CurveUtils.LenthenCurve(originBar[1], -_webHeight, 0);
                                originBar[0] = CurveShapeGenerator.OffsetCurveByDirection(originBar[0], _normal.Negate(), _webHeight);
                            }
                        }
                    }
                    else if (_barShape == BarShape.UShape90)
                    {
                        // LRight UShape90 bars past the flange height span change the other end
                        // and move the leg along the positive facing direction.
                        double flangeRange = _flangeHeight - _bottomCover - _topCover;
                        if (dist > flangeRange)
                        {
                            if (isLaterVecNormalOrFacing)
                            {
                                originBar[1] = CurveUtils.LenthenCurve(originBar[1], -_flangeWidth, 0);
                                originBar[0] = CurveShapeGenerator.OffsetCurveByDirection(originBar[0], _facingDirect, _flangeWidth);
                            }
                            else
                            {
                                originBar[1] = CurveUtils.LenthenCurve(originBar[1], 0, -_flangeWidth);
                                originBar[2] = CurveShapeGenerator.OffsetCurveByDirection(originBar[2], _facingDirect, _flangeWidth);
                            }
                        }
                    }
                    break;
                // LRight180 UShape bars past the web span change the segment start end and move
                // the first or last leg along the positive normal.
                case SectionShape.LRight180:
                    if (_barShape == BarShape.UShape)
                    {
                        double webRange = _webWidth - _leftCover - _rightCover;
                        if (dist > webRange)
                        {
                            if (isLaterVecNormalOrFacing)
                            {
                                originBar[1] = CurveUtils.LenthenCurve(originBar[1], -_webHeight, 0);
                                originBar[0] = CurveShapeGenerator.OffsetCurveByDirection(originBar[0], _normal, _webHeight);
                            }
                            else
                            {
                                originBar[1] = CurveUtils.LenthenCurve(originBar[1], 0, -_webHeight);
                                originBar[2] = CurveShapeGenerator.OffsetCurveByDirection(originBar[2], _normal, _webHeight);
                            }
                        }
                    }
                    else if (_barShape == BarShape.UShape90)
                    {
                        // LRight180 UShape90 bars below _webHeight move a leg along the negated
                        // facing direction by _flangeWidth.
                        double webHeight = _webHeight;
                        if (dist < webHeight)
                        {
                            if (isLaterVecNormalOrFacing)
                            {
                                originBar[1] = CurveUtils.LenthenCurve(originBar[1], 0, -_flangeWidth);
                                originBar[2] = CurveShapeGenerator.OffsetCurveByDirection(originBar[2], _facingDirect.Negate(), _flangeWidth);
                            }
                            else
                            {
                                originBar[1] = CurveUtils.LenthenCurve(originBar[1], -_flangeWidth, 0);
                                originBar[0] = CurveShapeGenerator.OffsetCurveByDirection(originBar[0], _facingDirect.Negate(), _flangeWidth);
                            }
                        }
                    }
                    break;
                // TSym UShape bars on either side of the web are changed: with width 60, flange
                // width 20 and covers 5 each, bars with dist below 20 or above 30 are affected.
                case SectionShape.TSym:
                    if (_barShape == BarShape.UShape)
                    {
                        double leftRange = _flangeWidth;
                        double rightRange = _width - _flangeWidth - _leftCover - _rightCover;
                        if (dist < leftRange || dist > rightRange)
                        {
                            if (isLaterVecNormalOrFacing)
                            {
                                originBar[1] = CurveUtils.LenthenCurve(originBar[1], -_webHeight, 0);
                                originBar[0] = CurveShapeGenerator.OffsetCurveByDirection(originBar[0], _normal, _webHeight);
                            }
                            else
                            {
                                originBar[1] = CurveUtils.LenthenCurve(originBar[1], 0, -_webHeight);
                                originBar[2] = CurveShapeGenerator.OffsetCurveByDirection(originBar[2], _normal, _webHeight);
                            }
                        }
                    }
                    else if (_barShape == BarShape.UShape90)
                    {
                        // TSym UShape90 bars below _webHeight change both ends of the middle
                        // segment by _flangeWidth and move both legs, in opposite facing
                        // directions chosen by the middle segment's direction.
                        double webHeight = _webHeight;
                        if (dist < webHeight)
                        {
                            originBar[1] = CurveUtils.LenthenCurve(originBar[1], -_flangeWidth, -_flangeWidth);
                            if (isLaterVecNormalOrFacing)
                            {
                                originBar[0] = CurveShapeGenerator.OffsetCurveByDirection(originBar[0], _facingDirect, _flangeWidth);
                                originBar[2] = CurveShapeGenerator.OffsetCurveByDirection(originBar[2], _facingDirect.Negate(), _flangeWidth);
                            }
                            else
                            {
                                originBar[0] = CurveShapeGenerator.OffsetCurveByDirection(originBar[0], _facingDirect.Negate(), _flangeWidth);
                                originBar[2] = CurveShapeGenerator.OffsetCurveByDirection(originBar[2], _facingDirect, _flangeWidth);
                            }
                        }
                    }
                    break;
                // TInvertSym uses the same side test as TSym but changes the other end of the
                // middle segment and moves the leg along the negated normal.
                case SectionShape.TInvertSym:
                    if (_barShape == BarShape.UShape)
                    {
                        double leftRange = _flangeWidth;
                        double rightRange = _width - _flangeWidth - _leftCover - _rightCover;
                        if (dist < leftRange || dist > rightRange)
                        {
                            if (isLaterVecNormalOrFacing)
                            {
                                originBar[1] = CurveUtils.LenthenCurve(originBar[1], 0, -_webHeight);
                                originBar[2] = CurveShapeGenerator.OffsetCurveByDirection(originBar[2], _normal.Negate(), _webHeight);
                            }
                            else
                            {
                                originBar[1] = CurveUtils.LenthenCurve(originBar[1], -_webHeight, 0);
                                originBar[0] = CurveShapeGenerator.OffsetCurveByDirection(originBar[0], _normal.Negate(), _webHeight);
                            }
                        }
                    }
                    else if (_barShape == BarShape.UShape90)
                    {
                        // TInvertSym UShape90 bars past the flange height span have both ends and
                        // both legs changed, as in TSym.
                        double flangeRange = _flangeHeight - _bottomCover - _topCover;
                        if (dist > flangeRange)
                        {
                            originBar[1] = CurveUtils.LenthenCurve(originBar[1], -_flangeWidth, -_flangeWidth);
                            if (isLaterVecNormalOrFacing)
                            {
                                originBar[0] = CurveShapeGenerator.OffsetCurveByDirection(originBar[0], _facingDirect, _flangeWidth);
                                originBar[2] = CurveShapeGenerator.OffsetCurveByDirection(originBar[2], _facingDirect.Negate(), _flangeWidth);
                            }
                            else
                            {
                                originBar[0] = CurveShapeGenerator.OffsetCurveByDirection(originBar[0], _facingDirect.Negate(), _flangeWidth);
                                originBar[2] = CurveShapeGenerator.OffsetCurveByDirection(originBar[2], _facingDirect, _flangeWidth);
                            }
                        }
                    }
                    break;
                // TInvertSym90 and any other section shape leave the bar unchanged.
                case SectionShape.TInvertSym90:
                default:
                    break;
            }
            // The list passed in is changed in place and returned.
            return originBar;
        }

        /// <summary>
        /// Gets the curves with a bar cut from the specified solid
        /// </summary>
        /// <param name="originalCurves">The original curves</param>
        /// <param name="cutSolid">The solid of the beam instance</param>
        /// <returns>Array of curves grouped three-dimensionally in the context of group by count or spaccing.
        /// In order to solve the problem and adjust the length of the cut off bars</returns>
        private List<List<List<Curve>>> GetCutCurves(List<List<List<Curve>>> originalCurves, Solid cutSolid)
        {
            // Results are grouped per support, then per bar, as in the input.
            List<List<List<Curve>>> curvesGroup = new List<List<List<Curve>>>();

            foreach (var supportCurves in originalCurves)
            {
                List<List<Curve>> cutCurves = new List<List<Curve>>();
                foreach (var singleCurves in supportCurves)
                {
                    List<Curve> newCurves = new List<Curve>();
                    for (int j = 0; j < singleCurves.Count; j++)
                    {
                        // Each U segment is clipped by the solid; a segment with no piece inside
                        // adds nothing, so unless a later step rebuilds it the bar fails the curve
                        // count check at the end.
                        if (_barShape == BarShape.UShape || _barShape == BarShape.UShape90)
                        {
                            var cutedCurves = singleCurves[j].GetCutCurvesBySolid(cutSolid);
                            if (cutedCurves.Count != 0)
                            {
                                Curve cutedCurve;
                                if (j == 0)
                                {
                                    // First leg: the last piece is taken; if clipping shortened
                                    // it, its free end is pulled back by the end cover. It is
                                    // skipped when it no longer reaches the middle segment's start
                                    // or is no longer than the end cover.
                                    cutedCurve = cutedCurves.Last();
                                    if (!singleCurves[j].IsLengthOfCurvesEqual(cutedCurve))
                                    {
                                        cutedCurve = cutedCurve.LenthenCurve(-_endCover, 0);
                                        if (!cutedCurve.GetEndPoint(1).IsTwoPointsEqual(singleCurves[1].GetEndPoint(0)))
                                        {
                                            continue;
                                        }
                                        else if (cutedCurve.Length <= _endCover)
                                        {
                                            continue;
                                        }
                                    }
                                }
                                else if (j == singleCurves.Count - 1)
                                {
                                    // Last leg: the first piece is taken, its free end pulled back
                                    // by the end cover when shortened, and it is skipped under the
                                    // same tests against the middle segment's end.
                                    cutedCurve = cutedCurves.First();
                                    if (!singleCurves[j].IsLengthOfCurvesEqual(cutedCurve))
                                    {
                                        cutedCurve = cutedCurve.LenthenCurve(0, -_endCover);
                                        if (!cutedCurve.GetEndPoint(0).IsTwoPointsEqual(singleCurves[1].GetEndPoint(1)))
                                        {
                                            continue;
                                        }
                                        else if(cutedCurve.Length <= _endCover)
                                        {
                                            continue;
                                        }
                                    }
                                    // A single kept curve here means the first leg was lost and
                                    // only the middle was kept; a first leg of the last leg's
                                    // length is rebuilt ending at the middle's start, along the
                                    // input first leg's direction.
                                    if (newCurves.Count == 1)
                                    {
                                        XYZ firstGutterPoint = newCurves[0].GetEndPoint(0);
                                        XYZ firstGutterVec = singleCurves[0].GetVectorOfCurve();
                                        Curve firstCurve = CurveUtils.GetCurveFromPointByDirection(PointUtils.OffsetPoint(firstGutterPoint, cutedCurve.Length, firstGutterVec.Negate()), cutedCurve.Length, firstGutterVec);
                                        newCurves.Insert(0, firstCurve);
                                    }
                                }
                                else
                                {
                                    if (newCurves.Count == 1)
                                    {
                                        // First leg kept: the middle's first piece is used; if
                                        // shortened, its far end is pulled back by the cover it
                                        // faces (top along _normal, bottom against it, left along
                                        // _facingDirect, right otherwise).
                                        cutedCurve = cutedCurves.First();
                                        if (!singleCurves[1].IsLengthOfCurvesEqual(cutedCurve))
                                        {
                                            XYZ dir = cutedCurve.GetVectorOfCurve();
                                            double offset;
                                            if (dir.IsVectorsEqual(_normal))
                                            {
                                                offset = _topCover;
                                            }
                                            else if (dir.IsVectorsEqual(_normal.Negate()))
                                            {
                                                offset = _bottomCover;
                                            }
                                            else if (dir.IsVectorsEqual(_facingDirect))
                                            {
                                                offset = _leftCover;
                                            }
                                            else
                                            {
                                                offset = _rightCover;
                                            }
                                            cutedCurve = cutedCurve.LenthenCurve(0, -offset);
                                        }
                                        newCurves.Add(cutedCurve);

                                        XYZ secondDir = singleCurves[2].GetVectorOfCurve();
                                        // The third leg is rebuilt from the middle's end with the
                                        // first leg's length and the loop stops, so the input
                                        // third leg is never clipped in this case.
                                        Curve secondCurve = CurveUtils.GetCurveFromPointByDirection(cutedCurve.GetEndPoint(1), newCurves[0].Length, secondDir);
                                        newCurves.Add(secondCurve);
                                        break;
                                    }
                                    else
                                    {
                                        // First leg lost: the middle's last piece is used. If it
                                        // still reaches the middle's input end, its start is
                                        // pulled back by the cover on its starting side and the
                                        // third leg is clipped next.
                                        cutedCurve = cutedCurves.Last();
                                        if (!singleCurves[1].IsLengthOfCurvesEqual(cutedCurve))
                                        {
                                            if (cutedCurve.GetEndPoint(1).IsTwoPointsEqual(singleCurves[1].GetEndPoint(1)))
                                            {
                                                XYZ dir = cutedCurve.GetVectorOfCurve();
                                                double offset;
                                                if (dir.IsVectorsEqual(_normal))
                                                {
                                                    offset = _bottomCover;
                                                }
                                                else if (dir.IsVectorsEqual(_normal.Negate()))
                                                {
                                                    offset = _topCover;
                                                }
                                                else if (dir.IsVectorsEqual(_facingDirect))
                                                {
                                                    offset = _rightCover;
                                                }
                                                else
                                                {
                                                    offset = _leftCover;
                                                }
                                                cutedCurve = cutedCurve.LenthenCurve(-offset, 0);
                                            }
                                            else
                                            {
                                                // Otherwise both legs are rebuilt with the input
                                                // first leg's length on either side of the piece,
                                                // giving a complete three-curve bar, and the loop
                                                // stops.
                                                XYZ firstGutterPoint = cutedCurve.GetEndPoint(0);
                                                XYZ firstGutterVec = singleCurves[0].GetVectorOfCurve();
                                                Curve firstCurve = CurveUtils.GetCurveFromPointByDirection(PointUtils.OffsetPoint(firstGutterPoint, singleCurves[0].Length, firstGutterVec.Negate()), singleCurves[0].Length, firstGutterVec);
                                                Curve thirdCurve = CurveUtils.GetCurveFromPointByDirection(cutedCurve.GetEndPoint(1), singleCurves[0].Length, firstGutterVec.Negate());
                                                newCurves.Insert(0, firstCurve);
                                                newCurves.Add(cutedCurve);
                                                newCurves.Add(thirdCurve);
                                                break;
                                            }
                                        }
                                    }
                                }
                                newCurves.Add(cutedCurve);
                            }
                        }
                        else
                        {
                            var cutedCurves = singleCurves[j].GetCutCurvesBySolid(cutSolid);
                            if (cutedCurves.Any())
                            {
                                // Straight bars take the last piece; if clipped, its start is
                                // pulled back by the end cover and the bar is skipped when it is
                                // no longer than the end cover.
                                Curve cutedCurve = cutedCurves.Last();
                                if (!singleCurves[j].IsLengthOfCurvesEqual(cutedCurve))
                                {
                                    cutedCurve = cutedCurve.LenthenCurve(-_endCover, 0);
                                    if (cutedCurve.Length <= _endCover)
                                    {
                                        continue;
                                    }
                                }
                                newCurves.Add(cutedCurve);
                            }
                        }
                    }
                    // Only bars ending with as many curves as their template are kept, so a bar
                    // that lost a segment is dropped.
                    if (singleCurves.Count == newCurves.Count)
                    {
                        cutCurves.Add(newCurves);
                    }
                }
                // Supports left with no bars are omitted from the result.
                if (cutCurves.Count != 0)
                {
                    curvesGroup.Add(cutCurves);
                }
            }

            return curvesGroup;
        }

        /// <summary>
        /// Gets the curves with a bar cut from the specified solid with extended by some length of original curves
        /// </summary>
        /// <param name="originalCurves">The original curves</param>
        /// <param name="cutSolid">The solid of the beam instance</param>
        /// <returns>Array of curves grouped three-dimensionally in the context of group by count or spaccing.
        /// In order to solve the problem and extends the length of the cut off bars</returns>
        private List<List<List<Curve>>> GetCutExtendedCurves(List<List<List<Curve>>> originalCurves, Solid cutSolid)
        {
            // Same grouping as GetCutCurves, but each leg keeps its inner end and takes only its
            // other end from the clipping.
            List<List<List<Curve>>> curvesGroup = new List<List<List<Curve>>>();
            foreach (var supportCurves in originalCurves)
            {
                List<List<Curve>> items = new List<List<Curve>>();
                foreach (var singleCurves in supportCurves)
                {
                    List<Curve> newCurves = new List<Curve>();
                    for (int j = 0; j < singleCurves.Count; j++)
                    {
                        if (_barShape == BarShape.UShape || _barShape == BarShape.UShape90)
                        {
                            var cutedCurves = singleCurves[j].GetCutCurvesBySolid(cutSolid);
                            if (cutedCurves.Count != 0)
                            {
                                if (j == 0)
                                {
                                    Curve cutedCurve = cutedCurves.Last();
                                    // First leg: the last piece's start is joined to the input
                                    // leg's end, so only the start comes from clipping; if that
                                    // changed the length, the start is pulled back by the end
                                    // cover.
                                    cutedCurve = Line.CreateBound(cutedCurve.GetEndPoint(0), singleCurves[j].GetEndPoint(1));
                                    if (!singleCurves[j].IsLengthOfCurvesEqual(cutedCurve))
                                    {
                                        cutedCurve = cutedCurve.LenthenCurve(-_endCover, 0);
                                    }
                                    newCurves.Add(cutedCurve);
                                }
                                else if (j == singleCurves.Count - 1)
                                {
                                    Curve cutedCurve = cutedCurves.First();
                                    // Last leg: the input start is joined to the first piece's
                                    // end; the end cover is applied only when clipping changed the
                                    // length and the first leg is already present.
                                    cutedCurve = Line.CreateBound(singleCurves[j].GetEndPoint(0), cutedCurve.GetEndPoint(1));
                                    if (!singleCurves[j].IsLengthOfCurvesEqual(cutedCurve) && newCurves.Count == 1)
                                    {
                                        cutedCurve = cutedCurve.LenthenCurve(0, -_endCover);
                                    }
                                    if (newCurves.Any())
                                    {
                                        // The middle segment's own clip result isn't used; a new
                                        // line from the first leg's end to this leg's start takes
                                        // its place. With no first leg nothing is added and the
                                        // bar fails the count check.
                                        Curve correctCurve = Line.CreateBound(newCurves[0]?.GetEndPoint(1), cutedCurve.GetEndPoint(0));
                                        newCurves.Add(correctCurve);
                                        newCurves.Add(cutedCurve);
                                    }
                                }
                            }
                        }
                        else
                        {
                            var cutedCurves = singleCurves[j].GetCutCurvesBySolid(cutSolid);
                            if (cutedCurves.Any())
                            {
                                Curve cutedCurve = cutedCurves.Last();
                                // Straight bars keep the input end point and take the start of the
                                // last piece, pulled back by the end cover when clipping changed
                                // the length.
                                cutedCurve = Line.CreateBound(cutedCurve.GetEndPoint(0), singleCurves[j].GetEndPoint(1));
                                if (!singleCurves[j].IsLengthOfCurvesEqual(cutedCurve))
                                {
                                    cutedCurve = cutedCurve.LenthenCurve(-_endCover, 0);
                                }
                                newCurves.Add(cutedCurve);
                            }
                        }
                    }
                    // Bars are kept only when they have as many curves as their template; supports
                    // with no kept bars are left out below.
                    if (singleCurves.Count == newCurves.Count)
                    {
                        items.Add(newCurves);
                    }
                }
                if (items.Count != 0)
                {
                    curvesGroup.Add(items);
                }
            }
            return curvesGroup;
        }

        #endregion

        #endregion
    }
}
