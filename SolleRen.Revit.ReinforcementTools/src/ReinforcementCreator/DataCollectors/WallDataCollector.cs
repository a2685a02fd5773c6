/*
 * Gathers the geometry needed to place reinforcement in a wall, or in the part built from one of
 * its layers: direction vectors, cover values, layer sizes, perimeter and opening outlines, and
 * offset cutting curves. The constructor swaps the selected element for the part bound to the
 * configured layer number, creating parts when the wall allows it. It then builds frame vectors
 * from the host wall and reads the cover values. Every later query works either on that resolved
 * element or on its parent host, and outlines come from the biggest face looking along FaceNormal
 * or from a section cut at a given depth, with their winding set against WallNormal. The "without
 * doors or windows" variants delete those inserts inside a SubTransaction, recompute, and roll
 * back, so they need an open Transaction. Offset failures raise one warning through
 * MessageGenerator's shared OffsetWaringCount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using SolleRen.CompoundStructureExtensions.Classes;
using SolleRen.CompoundStructureExtensions.Utilities;
using SolleRen.ElementUtils;
using SolleRen.Geometry;
using SolleRen.Geometry.DataClasses;
using SolleRen.GeometryAnalyzer.Analyzers;
using SolleRen.GeometryAnalyzer.ValueObjects;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.DataCollectors;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;
using SolleRen.Revit.ReinforcementTools.Services;
using SolleRen.Utilities;
using SolleRen.Utilities.Extensions;
using SolleRen.Geometry.Extensions;
using Autodesk.Revit.DB.Structure;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;

/// <summary>
/// Built once per element and layer; its direction properties stay fixed after construction, while
/// each query method recomputes geometry from the document when it is called.
/// </summary>
public class WallDataCollector
{
    /// <summary>
    /// Starts as the element passed in and is replaced in the constructor by the part bound to the
    /// layer, or kept as is when no part can be bound; methods test "is Wall" on it to choose
    /// between it and its parent host.
    /// </summary>
    private readonly Element _selectedElement;
    /// <summary>
    /// Always built from a host object, never from a part, so the wall's own axes are used even
    /// when _selectedElement is a part.
    /// </summary>
    private readonly FrameVectorBase _frameVectors;
    /// <summary>
    /// Its Number is matched against LayerIndexByLayer to pick a layer, and is also used as the
    /// count of leading layers whose widths are summed for profile shifts.
    /// </summary>
    private readonly HostObjectLayerConfigVM _layerInfo;

    public LayerSideName LayerSideName { get; }
    public Document Doc { get; }
    public XYZ WallNormal { get; }
    /// <summary>
    /// Equals WallNormal for the external side and its negation for the internal side; it picks the
    /// face that perimeter and opening outlines are read from.
    /// </summary>
    public XYZ FaceNormal { get; set; }
    public XYZ HorizontalDirection { get; }
    public XYZ VerticalDirection { get; }
    /// <summary>
    /// Both diagonals come from CurveShapeGenerator.GetRotatedDirection, applied to WallNormal with
    /// an unbound vertical line through the start of the layer center curve, at 45 and 135.
    /// </summary>
    public XYZ NorthWestDirection { get; }
    public XYZ SouthWestDirection { get; }
    /// <summary>
    /// Each cover stays 0 when the wall parameter does not point to a RebarCoverType or when
    /// reading it fails.
    /// </summary>
    public double ModelExteriorCover { get; private set; }
    public double ModelInteriorCover { get; private set; }
    public double ModelOtherCover { get; private set; }

    /// <summary>
    /// The assignment order matters: _layerInfo and Doc must be set before GetPartByElement, and
    /// _selectedElement must be resolved before GetLayerCenterCurve is called for the diagonal
    /// directions.
    /// </summary>
    public WallDataCollector(Element element, HostObjectLayerConfigVM layerInfo,
        LayerSideName layerSideName = LayerSideName.External, bool removeInserts = false)
    {
        
        LayerSideName = layerSideName;
        _layerInfo = layerInfo;
        _selectedElement = element;
        Doc = _selectedElement.Document;
        if (removeInserts)
        {
            CurveShapeGenerator.GetElementWithoutInserts(_selectedElement);
        }
        // May create parts and regenerate the document, so the constructor must run while a
        // Transaction is open whenever the wall is valid for parts.
        _selectedElement = GetPartByElement();
        // A part has no frame of its own, so its parent host supplies the frame vectors.
        if ( _selectedElement is Part)
        {
            var _hostObject = HostObjectUtilities.GetParentHostObject(_selectedElement);
            _frameVectors = new FrameVectorBase(_hostObject);
        }
        else
        {
            _frameVectors = new FrameVectorBase(_selectedElement as HostObject);
        }

        // Only FaceNormal depends on the side; WallNormal below always keeps the host's normal so
        // winding and offsets use one fixed reference.
        if (layerSideName == LayerSideName.Internal)
            FaceNormal = _frameVectors.Normal.Negate();
        else
            FaceNormal = _frameVectors.Normal;

        HorizontalDirection = _frameVectors.LeftToRight;
        VerticalDirection = _frameVectors.BottomToTop;
        WallNormal = _frameVectors.Normal;
        
        // Both diagonals use the same axis line, so they differ only by the angle passed.
        NorthWestDirection = CurveShapeGenerator.GetRotatedDirection(WallNormal, 
            Line.CreateUnbound(GetLayerCenterCurve().GetEndPoint(0),VerticalDirection), 45);
        SouthWestDirection = CurveShapeGenerator.GetRotatedDirection(WallNormal, 
            Line.CreateUnbound(GetLayerCenterCurve().GetEndPoint(0),VerticalDirection), 135);
        // Runs last because it needs Doc and the resolved element.
        GetWallModelCovers();
    }

    /// <summary>
    /// Reads all compound layers of the wall (or of a part's parent host) and returns the center
    /// curve of the layer whose LayerIndexByLayer equals _layerInfo.Number. When no layer matches
    /// it falls back to the first layer, and an empty layer list makes First throw.
    /// </summary>
    public Curve GetLayerCenterCurve()
    {
        var info = new List<CompoundStructureLayerInfo>();
        if (_selectedElement is Wall)
        {
            info = HostObjectProfileUtilities.GetAllLayers(_selectedElement as Wall);
        }
        else
        {
            info = HostObjectProfileUtilities.GetAllLayers(HostObjectUtilities.GetParentHostObject(_selectedElement));

        }
        var layer = info.Find(x => x.LayerIndexByLayer == _layerInfo.Number);

        return layer?.CenterCurve ?? info.First().CenterCurve;
    }

    /// <summary>
    /// Returns the location curve of the wall itself, or of the parent host when the element is a
    /// part.
    /// </summary>
    public Curve GetLocationCurve()
    {
        return _selectedElement is Wall
            ? LocationUtils.GetLocationCurveCurve(_selectedElement)
            : LocationUtils.GetLocationCurveCurve(HostObjectUtilities.GetParentHostObject(_selectedElement));
    }

    /// <summary>
    /// Moves the layer center curve along WallNormal so that it sits at the same distance from the
    /// exterior line as the start of curveOnPlane. Both distances are measured to points projected
    /// onto the exterior line. Example: center midpoint 0.5 from the line and curve start 0.2 from
    /// it give an offset of 0.3 along WallNormal.
    /// </summary>
    public Curve GetLocationCurveOnPlane(Curve curveOnPlane)
    {
        Curve exteriorLine = GetWallExteriorLine();
        
        var locationCurve = GetLayerCenterCurve();
        var locationOriginMidPt = locationCurve.GetMiddlePointOfCurve();
        var curCurveOriginPt = curveOnPlane.GetEndPoint(0);
        var curveMidPt = ProjectionUtils.GetPointProjected(exteriorLine, locationOriginMidPt);
        var originCurPt = ProjectionUtils.GetPointProjected(exteriorLine, curCurveOriginPt);
        var distToPt = locationOriginMidPt.Get2DDistance(curveMidPt);
        var distOriginPt= curCurveOriginPt.Get2DDistance(originCurPt);
        locationCurve = CurveShapeGenerator.OffsetCurveByDirection(locationCurve, WallNormal, distToPt - distOriginPt);
        return locationCurve;
    }

    /// <summary>
    /// Unbound horizontal line through the UV (0,0) point of the biggest face facing away from
    /// WallNormal.
    /// </summary>
    public Curve GetWallInteriorLine()
    {
        var _element = _selectedElement is Wall ? _selectedElement : HostObjectUtilities.GetParentHostObject(_selectedElement);
        return Line.CreateUnbound(FaceUtils.GetBiggestFaceByDirection(_element, WallNormal.Negate()).Evaluate(new UV()), HorizontalDirection);

    }

    /// <summary>
    /// Mirror of GetWallInteriorLine, using the biggest face along WallNormal.
    /// </summary>
    public Curve GetWallExteriorLine()
    {
        var _element = _selectedElement is Wall ? _selectedElement : HostObjectUtilities.GetParentHostObject(_selectedElement);
        return Line.CreateUnbound(FaceUtils.GetBiggestFaceByDirection(_element, WallNormal).Evaluate(new UV()), HorizontalDirection);
    }

    /// <summary>
    /// Always uses the whole host wall, so for a part the face is the wall's, not the part's.
    /// </summary>
    public Face GetWallExteriorFace()
    {
        var _element = _selectedElement is Wall ? _selectedElement : HostObjectUtilities.GetParentHostObject(_selectedElement);
        return FaceUtils.GetBiggestFaceByDirection(_element, WallNormal);
    }

    /// <summary>
    /// For a wall, the width of the matched layer, or of the first layer when none matches; for a
    /// part, the part's thickness. Any exception leaves the result at 0, so callers cannot tell a
    /// failure from a zero width.
    /// </summary>
    public double GetLayerWidth()
    {
        double width = 0;
        try
        {
            if (_selectedElement is Wall)
            {
                List<CompoundStructureLayerInfo> info = HostObjectProfileUtilities.GetAllLayers(HostObjectUtilities.GetParentHostObject(_selectedElement));
                var layer = info.Find(x => x.LayerIndexByLayer == _layerInfo.Number);
                width = layer != null ? layer.Layer.Width : info.First().Layer.Width;
            }
            else
            {
                width = PartUtilities.PartUtilities.GetPartThickness(_selectedElement as Part);
            }
        }
        catch (Exception e)
        {
        }

        return width;
    }

    /// <summary>
    /// Length of the matched layer's center curve for a wall, or the part's length from
    /// PartUtilities for a part; 0 when anything throws.
    /// </summary>
    public double GetLayerLength()
    {
        double length = 0;
        try
        {
            if (_selectedElement is Wall)
            {
                var info = HostObjectProfileUtilities.GetAllLayers(HostObjectUtilities.GetParentHostObject(_selectedElement));
                var layer = info.Find(x => x.LayerIndexByLayer == _layerInfo.Number);
                length = layer != null ? layer.CenterCurve.Length : info.First().CenterCurve.Length;
            }
            else
            {
                length = PartUtilities.PartUtilities.GetPartLength(_selectedElement as Part);
            }
        }
        catch (Exception e)
        {
        }

        return length;
    }

    /// <summary>
    /// Total width of the wall type, taken from the host wall when the element is a part.
    /// </summary>
    public double GetAllWidth()
    {
        return _selectedElement is Wall
            ? (_selectedElement as Wall).Width
            : (HostObjectUtilities.GetParentHostObject(_selectedElement) as Wall).Width;
    }

    /// <summary>
    /// Lowest Z among the start points of all edges of the largest solid. A null solid or a solid
    /// with no edges makes this throw.
    /// </summary>
    public double GetWallLowestPointValue()
    {
        var edgeArray = GetPartSolid().Edges;
        var dList      = new List<double>();
        foreach (Edge edge in edgeArray)
            dList.Add(edge.AsCurve().GetEndPoint(0).Z);

        return dList.Min();
    }

    /// <summary>
    /// Same scan as GetWallLowestPointValue, returning the highest start-point Z.
    /// </summary>
    public double GetWallHighestPointValue()
    {
        var edgeArray = GetPartSolid().Edges;
        var dList     = new List<double>();
        foreach (Edge edge in edgeArray)
            dList.Add(edge.AsCurve().GetEndPoint(0).Z);

        return dList.Max();
    }
    
    /// <summary>
    /// Vertical extent of the solid; for example, a highest Z of 10 and a lowest Z of 2 give 8.
    /// </summary>
    public double GetLayerMaxHeight()
    {
        return Math.Abs(GetWallHighestPointValue() - GetWallLowestPointValue());
    }

    /// <summary>
    /// Largest solid by volume of the resolved element, or null when there is none; null entries
    /// sort first, so they are never picked over a real solid.
    /// </summary>
    public Solid GetPartSolid()
    {
        return SolidUtilities.GetSolids(_selectedElement, false).OrderBy(x => x?.Volume).LastOrDefault();
    }
    
    /// <summary>
    /// Largest solid of the host wall, united one by one with the largest solid of each wall sweep
    /// hosted on it. A failed union leaves the solid as it was before that sweep and counts a
    /// warning, which is shown only when the counter was still 0.
    /// </summary>
    public Solid GetWholeWallSolid()
    {
        var solid = SolidUtilities.GetSolids(_selectedElement is Wall ? _selectedElement : HostObjectUtilities.GetParentHostObject(_selectedElement 
            ),false).OrderBy(x => x?.Volume).LastOrDefault();
        var sweeps = GetSweepsInWall();
        foreach (Element item in sweeps)
        {
            try
            {
                Solid sweepSolid = SolidUtilities.GetSolids(item, false).OrderBy(x => x?.Volume).LastOrDefault();
                if (sweepSolid != null)
                    solid = BooleanOperationsUtils.ExecuteBooleanOperation(solid, sweepSolid, BooleanOperationsType.Union);
                
            }
            catch
            {
                if (MessageGenerator.OffsetWaringCount == 0)
                    MessageGenerator.ShowCantSolveShape();
                MessageGenerator.OffsetWaringCount++;
            }
        }
        return solid;
    }

    /// <summary>
    /// Outer loop of the biggest face along FaceNormal. For an external-side wall with a layer
    /// number above 0, each curve is first shifted inward by the summed widths of the layers in
    /// front of the chosen one. Example: widths 0.1, 0.2, 0.3 with Number 2 shift by 0.3. A Number
    /// larger than the layer count makes the width indexing throw.
    /// </summary>
    public CurveLoop GetPerimeterProfile(bool clockWise = false)
    {
        var curveArray = new CurveArray();

        if
            (_selectedElement is Wall
             && _layerInfo.Number > 0 && LayerSideName == LayerSideName.External)
        {
            var info = HostObjectProfileUtilities.GetAllLayers(HostObjectUtilities.GetParentHostObject(_selectedElement));
            var layersWidth = new List<double>();
            info.ForEach(x => layersWidth.Add(x.Layer.Width));
            double eachLayerWidth = 0;
            for (int i = 0; i < _layerInfo.Number; i++)
            {
                eachLayerWidth += layersWidth[i];
            }
            var biggestFace = FaceUtils.GetBiggestFaceByDirection(_selectedElement, FaceNormal);
            foreach (var curve in BaseProfileManager.CalculateProfileFromFace(biggestFace))
            {
                var curShiftedCurve = CurveShapeGenerator.OffsetCurveByDirection(curve as Curve, FaceNormal.Negate(), eachLayerWidth);
                curveArray.Append(curShiftedCurve);
            }

        }
        else
        {
            // Parts and the internal side use the face as it is, since the part face or the
            // internal face already lies on the layer.
            curveArray = BaseProfileManager.CalculateProfileFromFace(FaceUtils.GetBiggestFaceByDirection(_selectedElement, FaceNormal));
        }

        var loop = new CurveLoop();
        foreach (var curve in curveArray)
            loop.Append(curve as Curve);
        // The default is counter-clockwise as seen looking back along WallNormal; the rebar
        // helpers expect one fixed winding.
        loop = clockWise ? GetClockwiseLoopByWallNormalToYou(loop) : GetCounterClockwiseLoopByWallNormalToYou(loop);
        return loop;
    }

    /// <summary>
    /// Perimeter of a section taken distance deep into the solid, away from FaceNormal. Zero
    /// distance returns the face perimeter directly.
    /// </summary>
    public CurveLoop GetPerimeterProfileOnPlane(double distance, bool clockWise = false)
    {
        if (DoubleUtilities.IsZero(distance))
        {
            return GetPerimeterProfile(clockWise);
        }

        var newCurveLoop = new CurveLoop();
        var solid = GetPartSolid();
        if (solid == null)
        {
            // Without a solid, the face perimeter is simply translated to the requested depth.
            return GetPerimeterFromOriginFace(GetPerimeterProfile(clockWise),distance);
        }
        
        var transform = Transform.Identity;

        var face = FaceUtils.GetFace(solid.Faces.Cast<Face>().ToList(), transform, FaceNormal);
        var origin = face.Evaluate(new UV());
        var offsetOrigin = origin.OffsetPoint(distance, -FaceNormal);
        var plane = Plane.CreateByNormalAndOrigin(-FaceNormal, offsetOrigin);
        // The plane normal points away from FaceNormal, so the piece of solid deeper than the
        // plane is kept, and its face along FaceNormal is the cut face.
        var res = BooleanOperationsUtils.CutWithHalfSpace(solid, plane);
        if (res == null)
        {
            return GetPerimeterFromOriginFace(GetPerimeterProfile(clockWise), distance);
        }
        var solidFace = FaceUtils.GetFace(res.Faces.Cast<Face>().ToList(), transform, FaceNormal);
        var row = BaseProfileManager.CalculateProfileFromFace(solidFace);

        try
        {
            foreach (var item in row)
                newCurveLoop.Append(item as Curve);
        }
        catch
        {
            // Curves that cannot be appended as a loop fall back to the translated face perimeter
            // after a warning that is shown only once per counter reset.
            if (MessageGenerator.OffsetWaringCount == 0)
                MessageGenerator.ShowCantSolveShape();
            MessageGenerator.OffsetWaringCount++;
            return GetPerimeterFromOriginFace(GetPerimeterProfile(clockWise),distance);
        }


        newCurveLoop = clockWise
            ? GetClockwiseLoopByWallNormalToYou(newCurveLoop)
            : GetCounterClockwiseLoopByWallNormalToYou(newCurveLoop);

        return newCurveLoop;
    }
    /// <summary>
    /// Removes doors and/or windows from the host inside a SubTransaction, takes the
    /// counter-clockwise section perimeter, then rolls back so the model keeps its inserts. Any
    /// exception inside leaves an empty CurveLoop as the result.
    /// </summary>
    public CurveLoop GetPerimeterProfileOnPlaneWithoutDoorsOrWindows(double planeDistance, bool noDoors=true, bool noWindows=true)
    {
        CurveLoop profiles = new CurveLoop();
        using (SubTransaction tr = new SubTransaction(_selectedElement.Document))
        {
            tr.Start();
            try
            {
                if(noDoors)
                    GetElementWithoutBuiltInCategory(BuiltInCategory.OST_Doors);
                if (noWindows)
                    GetElementWithoutBuiltInCategory(BuiltInCategory.OST_Windows);
                
                profiles =  GetPerimeterProfileOnPlane(planeDistance);
            }
            catch
            {
                
            }

            tr.RollBack();
        }

        return profiles;
    }
    
    /// <summary>
    /// Shifts the whole loop by distance along the reverse of FaceNormal; for example, distance 0.1
    /// with FaceNormal (0,1,0) moves each curve by (0,-0.1,0).
    /// </summary>
    private CurveLoop GetPerimeterFromOriginFace(CurveLoop originalPerimeter, double distance)
    {
        var trans = Transform.CreateTranslation((-FaceNormal)*distance);
        return CurveLoop.CreateViaTransform(originalPerimeter, trans);
    }

    /// <summary>
    /// Возвращает список CurveLoop контуров в проекции против часовой стрелки к вам (если смотреть по нормали стены) 
    /// </summary>
    private List<List<Curve>> GetCounterClockwiseCurvesByWallNormalToYou(List<List<Curve>> originalCurves)
    {
        // Each curve list must form a contiguous loop, or Append throws.
        List<List<Curve>> resultProfiles = new List<List<Curve>>();
        foreach (var curves in originalCurves)
        {
            var originLoop = new CurveLoop();
            curves.ForEach(x=> originLoop.Append(x));
            originLoop = GetCounterClockwiseLoopByWallNormalToYou(originLoop);
            List<Curve> profile = originLoop.ToList();
            resultProfiles.Add(profile);
        }

        return resultProfiles;
    }
    
    /// <summary>
    /// Возвращает  CurveLoop контур в проекции против часовой стрелки к вам (если смотреть по нормали стены) 
    /// </summary>
    private CurveLoop GetCounterClockwiseLoopByWallNormalToYou(CurveLoop originLoop)
    {
        // Winding test: offset the loop by -1/304.8 (one millimetre in Revit's internal feet)
        // around WallNormal and compare lengths. A longer offset loop means the curves run the
        // opposite way, so the loop is flipped in place. Example: a 1000 mm square whose offset
        // measures 4008 mm instead of 3992 mm gets flipped. If the offset throws, the loop is
        // returned unchanged.
        try
        {
            if (CurveLoop.CreateViaOffset(originLoop, -1 / 304.8, WallNormal).GetExactLength() >
                originLoop.GetExactLength())
            {
                originLoop.Flip();
            }
            return originLoop;
        }
        catch (Exception e)
        {
            return originLoop;
        }
    }
    
    /// <summary>
    /// Возвращает  CurveLoop контур по часовой стрелки к вам (если смотреть по нормали стены) 
    /// </summary>
    private CurveLoop GetClockwiseLoopByWallNormalToYou(CurveLoop originLoop)
    {
        try
        {
            // Same one-millimetre test as the counter-clockwise version, with the comparison
            // reversed.
            if (CurveLoop.CreateViaOffset(originLoop, -1 / 304.8, WallNormal).GetExactLength() <
                originLoop.GetExactLength())
            {
                originLoop.Flip();
            }
            return originLoop;
        }
        catch (Exception e)
        {
            return originLoop;
        }
    }

    /// <summary>
    /// Inner loops (openings) of the biggest face along FaceNormal, shifted by the same summed
    /// layer widths as GetPerimeterProfile for an external-side wall with a layer number above 0.
    /// Each loop is made counter-clockwise and wrapped in a ProfileCurveModel built from the
    /// frame's LeftToRight and BottomToTop axes.
    /// </summary>
    public List<ProfileCurveModel> GetOpeningsProfiles()
    {
        var profiles = new List<List<Curve>>();

        if (_selectedElement is Wall
            && _layerInfo.Number > 0 
            && LayerSideName == LayerSideName.External)
        {
            var info = HostObjectProfileUtilities.GetAllLayers(HostObjectUtilities.GetParentHostObject(_selectedElement));
            var count = info.Count;
            var layersWidth = new List<double>();
            foreach (var item in info)                
                layersWidth.Add(item.Layer.Width); 
            var eachLayerWidth = 0.0;
            for (int i = 0; i < _layerInfo.Number; i++) 
                eachLayerWidth += layersWidth[i];
            
            profiles = BaseProfileManager.CalculateInnerLoopsFromFace(FaceUtils.GetBiggestFaceByDirection(_selectedElement, FaceNormal));
            for (int i = 0; i < profiles.Count; i++)
            for (int j = 0; j < profiles[i].Count; j++)
                profiles[i][j] = CurveShapeGenerator.OffsetCurveByDirection(profiles[i][j], FaceNormal.Negate(), eachLayerWidth);
        }
        else
        {
            profiles = BaseProfileManager.CalculateInnerLoopsFromFace(FaceUtils.GetBiggestFaceByDirection(_selectedElement, FaceNormal));
        }
        
        profiles = GetCounterClockwiseCurvesByWallNormalToYou(profiles);
        return profiles?.Select(cl => 
            BaseProfileManager.GetProfileCurveModel(cl.GetCurveArray(),  
                _frameVectors.LeftToRight,  _frameVectors.BottomToTop,false)).ToList();
    }

    /// <summary>
    /// Opening profiles on a section planeDistance deep. Zero depth returns the face openings.
    /// Without a solid or a cut result, the face openings are offset to that depth.
    /// </summary>
    public List<ProfileCurveModel> GetOpeningsProfilesOnPlane(double planeDistance)
    {
        if (DoubleUtilities.IsZero(planeDistance))
        {
            return GetOpeningsProfiles();
        }

        var profiles = new List<List<Curve>>();

        var solid = GetPartSolid();
        if (solid == null)
        {
            var profile = BaseProfileManager.CalculateInnerLoopsFromFace(FaceUtils.GetBiggestFaceByDirection(_selectedElement, FaceNormal));
            profile = GetCounterClockwiseCurvesByWallNormalToYou(profile);
            profile = CurveShapeGenerator.GetCurvesOffsetByDirection(profile, planeDistance, FaceNormal.Negate());
            return profile?.Select(cl =>
                BaseProfileManager.GetProfileCurveModel(cl.GetCurveArray(),
                    _frameVectors.LeftToRight, _frameVectors.BottomToTop, false)).ToList();
        }

        var transform = Transform.Identity;

        var face = FaceUtils.GetFace(solid.Faces.Cast<Face>().ToList(), transform, FaceNormal);
        var origin = face.Evaluate(new UV());

        var offsetOrigin = PointUtils.OffsetPoint(origin, planeDistance, FaceNormal.Negate());

        var plane = Plane.CreateByNormalAndOrigin(FaceNormal.Negate(), offsetOrigin);
        var res = BooleanOperationsUtils.CutWithHalfSpace(solid, plane);
        if (res == null)
        {
            var profile = BaseProfileManager.CalculateInnerLoopsFromFace(FaceUtils.GetBiggestFaceByDirection(_selectedElement, FaceNormal));
            profile = GetCounterClockwiseCurvesByWallNormalToYou(profile);
            profile = CurveShapeGenerator.GetCurvesOffsetByDirection(profile, planeDistance, FaceNormal.Negate());
            return profile?.Select(cl =>
                BaseProfileManager.GetProfileCurveModel(cl.GetCurveArray(),
                    _frameVectors.LeftToRight, _frameVectors.BottomToTop, false)).ToList();
        }

        var solidFace = FaceUtils.GetFace(res.Faces.Cast<Face>().ToList(), transform, FaceNormal);
        profiles = BaseProfileManager.CalculateInnerLoopsFromFace(solidFace);
        profiles = GetCounterClockwiseCurvesByWallNormalToYou(profiles);

        // Loops with more than four curves are replaced by a four-sided loop through the corners
        // of their bounding outline, found on the cut face. Example: outline corners projected to
        // UV (0,0) and (2,3) give the other two corners at UV (0,3) and (2,0). A loop keeps its
        // original curves when a projection fails or building the rectangle throws.
        for (int i = profiles.Count - 1; i >= 0; i--)
        {
            if (profiles[i].Count > 4)
            {
                try
                {
                    var solidFaceBbox = solidFace.GetBoundingBox();
                    var pts = new List<XYZ>();
                    profiles[i].ForEach(x=> pts.Add(x.GetEndPoint(0)));
                    var outline = BoundingBoxUtils.GetOutlineFromPoints(pts.ToArray());
                    var leftPt = outline.MinimumPoint;
                    var rightPt = outline.MaximumPoint;
                    var pt1 = solidFace.Project(leftPt);
                    var pt2 = solidFace.Project(rightPt);
                    if (pt1 == null || pt2 == null)
                    {
                        continue;
                    }
                    var uvpt1 = pt1.UVPoint;
                    var uvpt2 = pt2.UVPoint;
                    var uvpt3 = new UV(uvpt1.U, uvpt2.V);
                    var uvpt4 = new UV(uvpt2.U, uvpt1.V);
                    var xyz3 = solidFace.Evaluate(uvpt3);
                    var xyz4 = solidFace.Evaluate(uvpt4);
                    var diagonal = outline.GetDiagonalLength();
                    // The corners are joined in the order max, mixed (U1,V2), min, mixed (U2,V1)
                    // and back to max, so the loop closes.
                    var topDir = Line.CreateBound(leftPt, rightPt);
                    var criss1 = Line.CreateBound(rightPt, xyz3);
                    var criss2 = Line.CreateBound(xyz3, leftPt);
                    var criss3 = Line.CreateBound(leftPt, xyz4);
                    var criss4 = Line.CreateBound(xyz4, rightPt);
                    var bboxLoop = new CurveLoop();
                    bboxLoop.Append(criss1);
                    bboxLoop.Append(criss2);
                    bboxLoop.Append(criss3);
                    bboxLoop.Append(criss4);
                    var test = bboxLoop.IsClosedLoop();
                    bboxLoop = GetCounterClockwiseLoopByWallNormalToYou(bboxLoop);
                    profiles[i] = bboxLoop.ToList();
                }
                catch
                {
                }
            }
        }

        return profiles?.Select(cl =>
            BaseProfileManager.GetProfileCurveModel(cl.GetCurveArray(),
                _frameVectors.LeftToRight, _frameVectors.BottomToTop, false)).ToList();
    }

    /// <summary>
    /// Raw opening loops of the section planeDistance deep, made counter-clockwise. Unlike
    /// GetOpeningsProfilesOnPlane it has no zero-depth shortcut and no fallback: a missing solid or
    /// cut yields an empty list.
    /// </summary>
    public List<List<Curve>> GetOpeningsCurvesOnPlane(double planeDistance)
    {
        var profiles = new List<List<Curve>>();
        var solid = GetPartSolid();
        if (solid == null)
        {
            return profiles;
        }

        var transform = Transform.Identity;

        var face = FaceUtils.GetFace(solid.Faces.Cast<Face>().ToList(), transform, FaceNormal);
        var origin = face.Evaluate(new UV());

        var offsetOrigin = origin.OffsetPoint(planeDistance, -FaceNormal);

        var plane = Plane.CreateByNormalAndOrigin(-FaceNormal, offsetOrigin);
        var res = BooleanOperationsUtils.CutWithHalfSpace(solid, plane);
        if (res == null)
        {
            return profiles;
        }

        var solidFace = FaceUtils.GetFace(res.Faces.Cast<Face>().ToList(), transform, FaceNormal);
        profiles = BaseProfileManager.CalculateInnerLoopsFromFace(solidFace);
        profiles = GetCounterClockwiseCurvesByWallNormalToYou(profiles);
        return profiles;
    }
    /// <summary>
    /// Starts from all section openings and removes every loop that contains a curve whose midpoint
    /// matches a door or window curve's OriginMidPoint. Several curves of one opening try to remove
    /// the same loop; after the first removal Find returns null and Remove does nothing.
    /// </summary>
    public List<List<Curve>> GetOpeningsCurvesOnPlaneWithoutDoorsOrWindows(
        double planeDistance, bool noDoors = true, bool noWindows = true)
    {
        var rebarCurves = GetOpeningsDoorOrWindowCurves(planeDistance, noDoors, noWindows);
        var openingsCurves = GetOpeningsCurvesOnPlane(planeDistance);
        foreach (var curveList in rebarCurves)
        {
            foreach (var curve in curveList)
            {
                var profileList = openingsCurves.Find(x => x.Any(y => PointUtils.IsTwoPointsEqual(y.GetMiddlePointOfCurve(), curve.OriginMidPoint)));
                openingsCurves.Remove(profileList);
            }
        }

        return openingsCurves;
    }
    /// <summary>
    /// Splits opening profiles into those containing an arc and straight ones, then returns, per
    /// straight profile, the curves of the requested side. Corner names map to the bottom or top
    /// curves, and Undefined returns all curves. An enum value not listed returns null.
    /// </summary>
    public List<List<Curve>> GetOpeningsCurvesOnPlaneByPositionName(PositionName side, double planeDistance)
    {
        var profiles = GetOpeningsProfilesOnPlane(planeDistance);
        List<ProfileCurveModel> bottomProfiles = new List<ProfileCurveModel>();
        List<ProfileCurveModel> arcProfiles = new List<ProfileCurveModel>();
        for (int i = 0; i < profiles.Count; i++)
        {
            if (profiles[i].AllCurves.Any(x => x is Arc))
            {
                arcProfiles.Add(profiles[i]);
            }
            else
            {
                bottomProfiles.Add(profiles[i]);
            }
        }
        
        var resultList = new List<List<Curve>>();
        switch (side)
        {
            case PositionName.Bottom:
                foreach (var profile in bottomProfiles)
                {
                    var bottomProfile = profile.BottomCurves;
                    resultList.Add(bottomProfile);
                }

                break;
            case PositionName.Left:
                foreach (var profile in bottomProfiles)
                {
                    var leftProfile = profile.LeftSideCurves;
                    resultList.Add(leftProfile);
                }
                break;
            case PositionName.Top:
                foreach (var profile in bottomProfiles)
                {
                    var topProfile = profile.TopCurves;
                    resultList.Add(topProfile);
                }
                break;
            case PositionName.Right:
                foreach (var profile in bottomProfiles)
                {
                    var rightProfile = profile.RightSideCurves;
                    resultList.Add(rightProfile);
                }
                break;
            case PositionName.BottomLeft:
                foreach (var profile in bottomProfiles)
                {
                    var leftProfile = profile.BottomCurves;
                    resultList.Add(leftProfile);
                }
                break;
            case PositionName.TopLeft:
                foreach (var profile in bottomProfiles)
                {
                    var leftProfile = profile.TopCurves;
                    resultList.Add(leftProfile);
                }
                break;
            case PositionName.TopRight:
                foreach (var profile in bottomProfiles)
                {
                    var leftProfile = profile.TopCurves;
                    resultList.Add(leftProfile);
                }
                break;
            case PositionName.BottomRight:
                foreach (var profile in bottomProfiles)
                {
                    var leftProfile = profile.BottomCurves;
                    resultList.Add(leftProfile);
                }
                break;
            case PositionName.Undefined:
                foreach (var profile in bottomProfiles)
                {
                    var leftProfile = profile.AllCurves;
                    resultList.Add(leftProfile);
                }
                break;
            case PositionName.Arc:
                foreach (var profile in arcProfiles)
                {
                }

                break;
            default:
                return null;
        }

        return resultList;
    }

    /// <summary>
    /// Classifies a curve by its direction: first against the two rotated directions built around
    /// HorizontalDirection and their negations, then against the four axes. The first equal vector
    /// wins. Along HorizontalDirection gives Top, against it gives Bottom, along VerticalDirection
    /// gives Left, and against it gives Right; anything else is Undefined.
    /// </summary>
    public PositionName GetOpeningCurvePositionName(Curve openingCurve)
    {
        var origin = GetLayerCenterCurve().GetEndPoint(0);
        var normal = _frameVectors.Normal;
        var rightToLeft = CurveShapeGenerator.GetRotatedDirection(normal, Line.CreateUnbound(origin, HorizontalDirection), 135);
        var leftToRight = CurveShapeGenerator.GetRotatedDirection(normal, Line.CreateUnbound(origin, HorizontalDirection), -135);
        var openingCurveVector = openingCurve.GetVectorOfCurve();
        if (openingCurveVector.IsVectorsEqual(rightToLeft))
        {
            return PositionName.BottomLeft;
        }
        if (openingCurveVector.IsVectorsEqual(leftToRight.Negate()))
        {
            return PositionName.TopLeft;
        }
        if (openingCurveVector.IsVectorsEqual(rightToLeft.Negate()))
        {
            return PositionName.TopRight;
        }
        if (openingCurveVector.IsVectorsEqual(leftToRight))
        {
            return PositionName.BottomRight;
        }
        if (openingCurveVector.IsVectorsEqual(HorizontalDirection.Negate()))
        {
            return PositionName.Bottom;
        }
        if (openingCurveVector.IsVectorsEqual(VerticalDirection))
        {
            return PositionName.Left;
        }
        if (openingCurveVector.IsVectorsEqual(HorizontalDirection))
        {
            return PositionName.Top;
        }
        if (openingCurveVector.IsVectorsEqual(VerticalDirection.Negate()))
        {
            return PositionName.Right;
        }
        

        return PositionName.Undefined;
    }
    
    /// <summary>
    /// Section perimeter offset by offsetDistance. The sign follows the winding: clockwise loops
    /// get +offsetDistance and counter-clockwise loops get -offsetDistance. Example: 0.05 on a
    /// counter-clockwise loop is applied as -0.05.
    /// </summary>
    public CurveLoop GetOffsetInsideWallPerimeterOnPlane(double offsetDistance, double planeDistance, bool clockWise = false)
    {
        var perim = GetPerimeterProfileOnPlane(planeDistance, clockWise);
        double insertOffsetDistance = clockWise ? offsetDistance : -offsetDistance;
        var curveLoop = perim.GetCurveLoopOffset(insertOffsetDistance, WallNormal);
        // An unchanged length after a non-zero offset is taken as a failed offset and counted as a
        // warning; the loop is still returned.
        if (DoubleUtilities.IsDoublesEqual(perim.GetExactLength(), curveLoop.GetExactLength()) &&
            !DoubleUtilities.IsZero(insertOffsetDistance))
        {
            if(MessageGenerator.OffsetWaringCount == 0)
                MessageGenerator.ShowCantSolveShape();
            MessageGenerator.OffsetWaringCount++;
        }
        return curveLoop;
    }
    
    /// <summary>
    /// Same delete-compute-rollback pattern as GetPerimeterProfileOnPlaneWithoutDoorsOrWindows,
    /// applied to the offset perimeter; an exception leaves an empty loop.
    /// </summary>
    public CurveLoop GetOffsetInsideWallPerimeterOnPlaneWithoutDoorsOrWindows(double offsetDistance, double planeDistance, bool noDoors = true, bool noWindows = true)
    {
        CurveLoop profiles = new CurveLoop();
        using (SubTransaction tr = new SubTransaction(_selectedElement.Document))
        {
            tr.Start();
            try
            {
                if(noDoors)
                    GetElementWithoutBuiltInCategory(BuiltInCategory.OST_Doors);
                if (noWindows)
                    GetElementWithoutBuiltInCategory(BuiltInCategory.OST_Windows);

                profiles =  GetOffsetInsideWallPerimeterOnPlane(offsetDistance, planeDistance);
            }
            catch
            {
                
            }

            tr.RollBack();
        }
            
        return profiles;
    }
    /// <summary>
    /// Joins the curves into one loop (they must be contiguous), makes it counter-clockwise and
    /// offsets it by offsetDistance without a sign change. The offset curves are returned even when
    /// the length check reports a failed offset.
    /// </summary>
    public List<Curve> GetOffsetArcOpening(List<Curve> openingsArcCurves, double offsetDistance)
    {
        var openArcLoop = new CurveLoop();
        openingsArcCurves.ForEach(x=> openArcLoop.Append(x));
        openArcLoop = GetCounterClockwiseLoopByWallNormalToYou(openArcLoop);
        var curveLoop = openArcLoop.GetCurveLoopOffset(offsetDistance, WallNormal);
        if (DoubleUtilities.IsDoublesEqual(openArcLoop.GetExactLength(), curveLoop.GetExactLength()) &&
            !DoubleUtilities.IsZero(offsetDistance))
        {
            if (MessageGenerator.OffsetWaringCount == 0)
                MessageGenerator.ShowCantSolveShape();
            MessageGenerator.OffsetWaringCount++;
        }
        return curveLoop.ToList();
    }
    /// <summary>
    /// Offsets each curve list that the PositionName.Arc query returns, using GetOffsetArcOpening.
    /// </summary>
    public List<List<Curve>> GetOffsetArcOpenings(double offsetDistance, double planeDistance)
    {
        var openingsArcCurves = GetOpeningsCurvesOnPlaneByPositionName(PositionName.Arc, planeDistance);
        var resultList = new List<List<Curve>>();
        foreach (var arc in openingsArcCurves)
        {
            var newLoop = GetOffsetArcOpening(arc, offsetDistance);
            resultList.Add(newLoop);
        }

        return resultList;
    }
    
    /// <summary>
    /// Offsets every section opening loop by +offsetDistance. Since the loops are
    /// counter-clockwise, this sign is opposite to the one the perimeter gets. Zero offset returns
    /// the raw loops, and a loop whose offset throws is dropped from the result.
    /// </summary>
    public List<List<Curve>> GetOffsetOpeningsCurvesOnPlane(double offsetDistance, double planeDistance)
    {
        var resultList = new List<List<Curve>>();
        var openingsCurves = GetOpeningsCurvesOnPlane(planeDistance);
        if (DoubleUtilities.IsZero(offsetDistance))
        {
            return openingsCurves;
        }

        foreach (var curveList in openingsCurves)
        {
            try
            {
                var openingLoop = new CurveLoop();
                curveList.ForEach(x=>openingLoop.Append(x));
                var offsetedLoop = openingLoop.GetCurveLoopOffset(offsetDistance, WallNormal);
                if (DoubleUtilities.IsDoublesEqual(openingLoop.GetExactLength(), offsetedLoop.GetExactLength()) &&
                    !DoubleUtilities.IsZero(offsetDistance))
                {
                    if (MessageGenerator.OffsetWaringCount == 0)
                        MessageGenerator.ShowCantSolveShape();
                    MessageGenerator.OffsetWaringCount++;
                }

                resultList.Add(offsetedLoop.ToList());
            }
            catch
            {
            }
        }
        return resultList;
    }
    /// <summary>
    /// Same as GetOffsetOpeningsCurvesOnPlane, but it starts from the openings left after removing
    /// door and window loops.
    /// </summary>
    public List<List<Curve>> GetOffsetOpeningsCurvesOnPlaneWithoutDoors(double offsetDistance, double planeDistance)
    {
        var resultList = new List<List<Curve>>();
        var openingsCurves = GetOpeningsCurvesOnPlaneWithoutDoorsOrWindows(planeDistance);
        if (DoubleUtilities.IsZero(offsetDistance))
        {
            return openingsCurves;
        }

        foreach (var curveList in openingsCurves)
        {
            try
            {
                var openingLoop = new CurveLoop();
                curveList.ForEach(x=>openingLoop.Append(x));
                var offsetedLoop = openingLoop.GetCurveLoopOffset(offsetDistance, WallNormal);
                if (DoubleUtilities.IsDoublesEqual(openingLoop.GetExactLength(), offsetedLoop.GetExactLength()) &&
                    !DoubleUtilities.IsZero(offsetDistance))
                {
                    if (MessageGenerator.OffsetWaringCount == 0)
                        MessageGenerator.ShowCantSolveShape();
                    MessageGenerator.OffsetWaringCount++;
                }

                resultList.Add(offsetedLoop.ToList());
            }
            catch
            {
            }
        }
        return resultList;
    }

    /// <summary>
    /// Builds cutting curves from the offset perimeter, trimmed at reflex corners, followed by the
    /// offset opening loops.
    /// </summary>
    public List<Curve> GetOffsetWallPerimeterAndOpeningsCuttingCurvesOnPlane(
        double coverOnPlane, double offsetDistance, double planeDistance, bool isOriginalCurveDiagonal)
    {
        // Equal cover and offset are separated by scaling the offset, for example 0.05 becomes
        // 0.0495, so the trimmed ends never collapse onto the cover line.
        if (coverOnPlane == offsetDistance)
        {
            offsetDistance *= 0.99;
        }
        var wallPerimeter = GetOffsetInsideWallPerimeterOnPlane(offsetDistance, planeDistance).ToList();
        var cuttingCurves = new List<Curve>();
        for (int i = 0; i < wallPerimeter.Count; i++)
        {
            var angles = GetAnglesBetweenCurves(wallPerimeter, i);
            var currentAngle = angles.Item1;
            var nextAngle = angles.Item2;
            Curve cuttedDiagonalCurve;
            Curve cuttedNonDiagonalCurve;
            // An end next to an angle above π gets -offsetDistance. The diagonal variant trims by
            // the full offset; the other trims by the offset less 0.99 of the cover. Example:
            // offset 0.05 and cover 0.04 give -0.05 and -0.0104.
            if (currentAngle > Math.PI && nextAngle > Math.PI)
            {
                cuttedDiagonalCurve = wallPerimeter[i].LenthenCurve(-offsetDistance, -offsetDistance);
                cuttedNonDiagonalCurve = wallPerimeter[i].LenthenCurve(-offsetDistance+coverOnPlane*0.99, -offsetDistance+coverOnPlane*0.99);
            }
            else if (currentAngle > Math.PI)
            {
                cuttedDiagonalCurve = wallPerimeter[i].LenthenCurve(-offsetDistance, 0);
                cuttedNonDiagonalCurve = wallPerimeter[i].LenthenCurve(-offsetDistance+coverOnPlane*0.99, 0);
            }
            else if (nextAngle > Math.PI)
            {
                cuttedDiagonalCurve = wallPerimeter[i].LenthenCurve(0, -offsetDistance);
                cuttedNonDiagonalCurve = wallPerimeter[i].LenthenCurve(0, -(offsetDistance-coverOnPlane*0.99));
            }
            else
            {
                cuttedDiagonalCurve = wallPerimeter[i];
                cuttedNonDiagonalCurve = wallPerimeter[i];
            }

            if (isOriginalCurveDiagonal)
            {
                cuttingCurves.Add(cuttedDiagonalCurve);
            }
            else
            {
                cuttingCurves.Add(cuttedNonDiagonalCurve);
            }
        }
        GetOffsetOpeningsCurvesOnPlane(offsetDistance, planeDistance).ForEach(x=>cuttingCurves.AddRange(x));

        return cuttingCurves;
    }

    /// <summary>
    /// Offset perimeter plus offset opening loops, with no end trimming.
    /// </summary>
    public List<Curve> GetPerimeterAndOpeningsOffsetClosedCurvesOnPlane(
        double offsetDistance, double planeDistance)
    {
        var cuttingCurves = GetOffsetInsideWallPerimeterOnPlane(offsetDistance, planeDistance).ToList();
        
        GetOffsetOpeningsCurvesOnPlane(offsetDistance, planeDistance).ForEach(x=>cuttingCurves.AddRange(x));

        return cuttingCurves;
    }

    /// <summary>
    /// Offset perimeter followed by the opening cutting curves that
    /// GetOpeningsCuttingCurvesForOpeningsRebarCurveOnPlane selects by width and openingNumber.
    /// </summary>
    public List<Curve> GetCuttingCurvesForOpeningsRebarCurveOnPlane(double offsetDistance, 
        double planeDist, int openingNumber, double minWidth, double maxWidth)
    {
        var wallPerimeter = GetOffsetInsideWallPerimeterOnPlane(offsetDistance, planeDist).ToList();
        var wallOpeningsCuttingCurves = GetOpeningsCuttingCurvesForOpeningsRebarCurveOnPlane(offsetDistance, planeDist,
            openingNumber, minWidth, maxWidth);

        wallPerimeter.AddRange(wallOpeningsCuttingCurves);
        return wallPerimeter;
    }
    
    /// <summary>
    /// Pairs each edge of the plain section perimeter with the same index in the offset perimeter,
    /// so both loops must keep the same count and order. The edge that touches originMidPt (at an
    /// endpoint for diagonal bars, at its midpoint otherwise) is left out. Every other offset edge
    /// is extended by offsetDistance at both ends, or by 0.99 of it for U-bars.
    /// </summary>
    public List<Curve> GetPerimeterCuttingCurvesForDiagonalOrUBar(double offsetDistance, double planeDistance, 
        XYZ originMidPt, bool diagonal = true)
    {
        var wallPerimeterCurveArray = GetPerimeterProfileOnPlane(planeDistance).ToList();
        var wallPerimeter = GetOffsetInsideWallPerimeterOnPlane(offsetDistance, planeDistance).ToList();
        var cuttingCurves = new List<Curve>();
        for (int i = 0; i < wallPerimeter.Count; i++)
        {
            if (diagonal)
            {
                if (!wallPerimeterCurveArray[i].GetEndPoint(0).IsTwoPointsEqual(originMidPt) 
                    &&!wallPerimeterCurveArray[i].GetEndPoint(1).IsTwoPointsEqual(originMidPt))
                {
                    cuttingCurves.Add(wallPerimeter[i].LenthenCurve(offsetDistance, offsetDistance));
                }
            }
            else
            {
                if (!wallPerimeterCurveArray[i].GetMiddlePointOfCurve().IsTwoPointsEqual(originMidPt))
                {
                    cuttingCurves.Add(wallPerimeter[i].LenthenCurve(offsetDistance * 0.99, offsetDistance * 0.99));
                }
            }
        }
        

        return cuttingCurves;
    }
    
    /// <summary>
    /// Drops openings that contain arcs, keeps the opening holding originMidPt unoffset, and
    /// offsets the rest by +offsetDistance. It then appends the offset arc openings, and a loop
    /// whose offset throws is dropped.
    /// </summary>
    public List<Curve> GetOpeningsCuttingCurvesForDiagonalOrUBar(double offsetDistance, double planeDistance, 
        XYZ originMidPt, bool diagonal = true)
    {
        var openingsCurves = GetOpeningsCurvesOnPlane(planeDistance);
        for (int i = openingsCurves.Count - 1; i >= 0; i--)
        {
            if (openingsCurves[i].Exists(x => x is Arc))
            {
                openingsCurves.RemoveAt(i);
            }
        }
        var wallOpeningsCuttingCurves = new List<Curve>();
        for (int i = 0; i < openingsCurves.Count; i++)
        {
            if (diagonal
                ? openingsCurves[i].Exists(x => x.GetEndPoint(0).IsTwoPointsEqual(originMidPt))
                : openingsCurves[i].Exists(x => x.GetMiddlePointOfCurve().IsTwoPointsEqual(originMidPt)))
            {
                wallOpeningsCuttingCurves.AddRange(openingsCurves[i]);
            }
            else
            {
                try
                {
                    var openingLoop = new CurveLoop();
                    openingsCurves[i].ForEach(x => openingLoop.Append(x));
                    var offsetedLoop = openingLoop.GetCurveLoopOffset(offsetDistance, WallNormal);
                    if (DoubleUtilities.IsDoublesEqual(openingLoop.GetExactLength(), offsetedLoop.GetExactLength()) &&
                        !DoubleUtilities.IsZero(offsetDistance))
                    {
                        if (MessageGenerator.OffsetWaringCount == 0)
                            MessageGenerator.ShowCantSolveShape();
                        MessageGenerator.OffsetWaringCount++;
                    }

                    wallOpeningsCuttingCurves.AddRange(offsetedLoop.ToList());
                }
                catch
                {
                }
            }
        }

        var arcOpeningCurveLoops = GetOffsetArcOpenings(offsetDistance, planeDistance);
        if (arcOpeningCurveLoops.Count != 0)
        {
            arcOpeningCurveLoops.ForEach(x=>wallOpeningsCuttingCurves.AddRange(x));
        }
        
        return wallOpeningsCuttingCurves;
    }

    /// <summary>
    /// Concatenates perimeter and opening cutting curves, perimeter first.
    /// </summary>
    public List<Curve> GetAllCuttingCurvesForDiagonalOrUBar(
        double offsetDistance, double planeDistance, 
        XYZ originMidPt, bool diagonal = true)
    {
        var wallPerimeterOpenings = GetPerimeterCuttingCurvesForDiagonalOrUBar(offsetDistance, planeDistance, originMidPt,
            diagonal);
        wallPerimeterOpenings.AddRange(GetOpeningsCuttingCurvesForDiagonalOrUBar(offsetDistance, planeDistance,
            originMidPt, diagonal));
        return wallPerimeterOpenings;
    }

    /// <summary>
    /// Selects straight openings by width, separates door and window openings, and returns cutting
    /// curves: the opening at openingNumber unoffset, the other openings offset, then arc openings,
    /// then door and window openings offset.
    /// </summary>
    public List<Curve> GetOpeningsCuttingCurvesForOpeningsRebarCurveOnPlane(double offsetDistance, double planeDistance, 
        int openingNumber, double minWidth, double maxWidth)
    {
        var openingsCurves = GetOpeningsCurvesOnPlane(planeDistance);
        for (int i = openingsCurves.Count - 1; i >= 0 ; i--)
        {
            if (openingsCurves[i].Exists(x => x is Arc))
            {
                openingsCurves.RemoveAt(i);
            }
        }
        var rebCurves = new List<List<RebarCurve>>();
        openingsCurves.ForEach(x=> rebCurves.Add(GetRebarCurves(x)));
        
        // The width of an opening is the larger of its total bottom length and total top length,
        // rounded to 4 places. Example: bottom pieces 0.4 and 0.6 and a top of 1.2 give 1.2.
        // Walking backward lets both lists lose the same index without shifting the ones still to
        // check. An opening with neither side makes Max throw.
        for (int i = rebCurves.Count-1; i >= 0; i--)
        {
            var widths = new List<double>();

            if (rebCurves[i].Exists(x=>x.Side == PositionName.Bottom))
            {
                var width = 0.0;
                rebCurves[i].FindAll(x=>x.Side == PositionName.Bottom).ForEach(x=> width+= x.Curve.Length);
                widths.Add(width);
            }
            if (rebCurves[i].Exists(x=>x.Side == PositionName.Top))
            {
                var width = 0.0;
                rebCurves[i].FindAll(x=>x.Side == PositionName.Top).ForEach(x=> width+= x.Curve.Length);
                widths.Add(width);
            }

            var maxWidthFromRebCurves = Math.Round(widths.Max(), 4);
            if (!maxWidthFromRebCurves.IsBetween(minWidth, maxWidth))
            {
                rebCurves.RemoveAt(i);
                openingsCurves.RemoveAt(i);
            }
        }

        var doorsWindowsCurves = new List<List<Curve>>();
        // Door and window openings are moved out of openingsCurves, so openingNumber counts only
        // the openings that remain.
        foreach (var curveList in GetOpeningsDoorOrWindowCurves(planeDistance))
        {
            foreach (var curve in curveList)
            {
                var profileList = openingsCurves.Find(x => x.Any(y => PointUtils.IsTwoPointsEqual(y.GetMiddlePointOfCurve(), curve.OriginMidPoint)));
                if (profileList == null)
                    continue;
                doorsWindowsCurves.Add(profileList);
                openingsCurves.Remove(profileList);
            }
        }

        var wallOpeningsCuttingCurves = new List<Curve>();
        
        for (int i = 0; i < openingsCurves.Count; i++)
        {
            if(i == openingNumber)
            {
                wallOpeningsCuttingCurves.AddRange(openingsCurves[i]);
                continue;
            }
            try
            {
                var openingLoop = new CurveLoop();
                openingsCurves[i].ForEach(x => openingLoop.Append(x));
                var offsetedLoop = openingLoop.GetCurveLoopOffset(offsetDistance, WallNormal);
                if (DoubleUtilities.IsDoublesEqual(openingLoop.GetExactLength(), offsetedLoop.GetExactLength()) &&
                    !DoubleUtilities.IsZero(offsetDistance))
                {
                    if (MessageGenerator.OffsetWaringCount == 0)
                        MessageGenerator.ShowCantSolveShape();
                    MessageGenerator.OffsetWaringCount++;
                }

                wallOpeningsCuttingCurves.AddRange(offsetedLoop.ToList());
            }
            catch
            {
            }
        }

        var arcOpeningCurveLoops = GetOffsetArcOpenings(offsetDistance, planeDistance);
        if (arcOpeningCurveLoops.Count != 0)
        {
            arcOpeningCurveLoops.ForEach(x=>wallOpeningsCuttingCurves.AddRange(x));
        }

        // A single try wraps the whole loop, so one failing door or window offset skips all that
        // follow it.
        try
        {
            for (int i = 0; i < doorsWindowsCurves.Count; i++)
            {
                var openingLoop = new CurveLoop();
                doorsWindowsCurves[i].ForEach(x => openingLoop.Append(x));
                var offsetedLoop = openingLoop.GetCurveLoopOffset(offsetDistance, WallNormal);
                if (DoubleUtilities.IsDoublesEqual(openingLoop.GetExactLength(), offsetedLoop.GetExactLength()) &&
                    !DoubleUtilities.IsZero(offsetDistance))
                {
                    if (MessageGenerator.OffsetWaringCount == 0)
                        MessageGenerator.ShowCantSolveShape();
                    MessageGenerator.OffsetWaringCount++;
                }

                wallOpeningsCuttingCurves.AddRange(offsetedLoop.ToList());
            }
        }
        catch
        {
        }

        return wallOpeningsCuttingCurves;
    }

    /// <summary>
    /// Rebuilds a straight location line at the bottom of the layer section. The perimeter at
    /// planeDist is moved along the reverse of normal by half the layer width minus planeDist
    /// (width 0.3 and planeDist 0.05 give 0.1), and its start points are lowered to the minimum Z.
    /// The farthest point on each side of the location curve's midpoint becomes an end. If either
    /// side has no point or the line cannot be built, the input curve is returned.
    /// </summary>
    public Curve GetLocationCurveOnPlaneByPart(Curve locationCurve, double planeDist, XYZ normal)
    {
        var wallPerimeterWithoutWindows = CurveShapeGenerator.GetCurvesOffsetByDirection(GetOffsetInsideWallPerimeterOnPlane(0,planeDist).ToList(), GetLayerWidth()/2-planeDist, normal.Negate());
        var topZValues = new List<double>();
        var curvesBottomPts = new List<XYZ>();
        var bottomPts = new List<XYZ>();
        
        foreach (var wallCurve in wallPerimeterWithoutWindows)
        {
            topZValues.Add(wallCurve.GetEndPoint(0).Z);
            curvesBottomPts.Add(wallCurve.GetEndPoint(0));
        }

        var minValue = topZValues.Min();
        foreach (var pt in curvesBottomPts)
        {
            var newPt = new XYZ(pt.X, pt.Y, minValue);
            bottomPts.Add(newPt);
        }

        var originPt = locationCurve.GetMiddlePointOfCurve();
        XYZ leftPt = null;
        XYZ rightPt = null;
        var distLeft = 0.0;
        var distRight = 0.0;
        foreach (var bottomPoint in bottomPts)
        {
            try
            {
                // A point that coincides with the midpoint makes CreateBound throw; that point is
                // skipped.
                var newCurve = Line.CreateBound(originPt, bottomPoint);
                if (VectorUtils.IsVectorPointingToSide(locationCurve.GetVectorOfCurve(), newCurve.GetVectorOfCurve(), 0))
                {
                    if (newCurve.Length >= distRight)
                    {
                        rightPt = bottomPoint;
                        distRight = newCurve.Length;
                    }
                }
                else
                {
                    if (newCurve.Length >= distLeft)
                    {
                        leftPt = bottomPoint;
                        distLeft = newCurve.Length;
                    }
                }
            }
            catch(Exception e) {}
        }

        Curve newLocationCurve = null;
        try
        {
            newLocationCurve = Line.CreateBound(leftPt, rightPt);
        }
        catch (Exception e)
        {
        }

        if(newLocationCurve!=null)
            locationCurve = newLocationCurve;

        return newLocationCurve != null ? newLocationCurve : locationCurve;
    }

    /// <summary>
    /// Angles at the start and end of edge i, treating the list as a closed loop, so edge 0's
    /// neighbour is the last edge and the last edge's neighbour is edge 0. Edge directions are
    /// turned by crossing with the reverse of WallNormal and measured in the wall plane in the
    /// range 0 to 2π. A start angle below π becomes π minus it, and the end angle is returned as
    /// measured; callers treat values above π as corners needing trimming.
    /// </summary>
    private Tuple<double, double> GetAnglesBetweenCurves(List<Curve> wallPerimeterOffset, int i)
    {
        var vectorCore = VectorUtils.GetVectorOfCurve(wallPerimeterOffset[i]).
            CrossProduct(WallNormal.Negate());
        var vectorPast = i == 0 ? VectorUtils.GetVectorOfCurve(wallPerimeterOffset.Last()).
            CrossProduct(WallNormal.Negate()) : VectorUtils.GetVectorOfCurve(wallPerimeterOffset[i - 1]).
            CrossProduct(WallNormal.Negate());
        var vectorNext = i < wallPerimeterOffset.Count - 1
            ? VectorUtils.GetVectorOfCurve(wallPerimeterOffset[(i + 1)])
                .CrossProduct(WallNormal.Negate())
            : VectorUtils.GetVectorOfCurve(wallPerimeterOffset[0]).
                CrossProduct(WallNormal.Negate());

        var currentAngle = vectorPast.AngleOnPlaneTo(vectorCore, WallNormal);

        if (currentAngle < Math.PI)
            currentAngle = Math.PI - currentAngle;

        var nextAngle = vectorCore.AngleOnPlaneTo(vectorNext, WallNormal);

        return Tuple.Create(currentAngle, nextAngle);
    }
    
    /// <summary>
    /// Deletes the parent host's inserts of the given category and regenerates only if something
    /// was deleted, so later geometry queries see the change. It must run inside a caller's
    /// SubTransaction; an exception stops further deletions, and those already made stay until the
    /// rollback.
    /// </summary>
    private void GetElementWithoutBuiltInCategory(BuiltInCategory category)
    {
        var _element = HostObjectUtilities.GetParentHostObject(_selectedElement);
        var inserts = BaseProfileManager.GetHostObjectInserts(_element,true);
        try
        {
            bool regenerate = false;
            foreach (var intputId in inserts)
            {
                Element insert = _element.Document.GetElement(intputId);
                if (insert != null && insert.IsElementOfCategory(category)    )
                {
                    insert.DeleteElement();
                    regenerate = true;
                }
            }

            if (regenerate)
                _element.Document.Regenerate();
        }
        catch
        {
        }
    }

    /// <summary>
    /// Finds the perimeter edges created by doors or windows by comparing the clockwise section
    /// perimeter (optionally offset) with the same perimeter computed with those inserts deleted
    /// and then rolled back. A non-arc edge whose midpoint lies on no edge of the filtered
    /// perimeter is kept. The kept edges are then split into connected chains.
    /// </summary>
    public List<List<RebarCurve>> GetPerimeterDoorOrWindowCurves(double planeDistance, double offsetDist = 0, bool noDoors = true, bool noWindows = true)
    {
        var rebarCurves = new List<List<RebarCurve>>();
        List<Curve> perimeter;
        if (DoubleUtilities.IsZero(offsetDist))
            perimeter = GetPerimeterProfileOnPlane(planeDistance,true).ToList();
        else
        {
            perimeter = GetOffsetInsideWallPerimeterOnPlane(offsetDist, planeDistance,true)
                .ToList();
        }

        var curvesList = GetRebarCurves(perimeter, true);
        List<Curve> perimeterWithoutDoorsOrWindows;
        List<RebarCurve> curvesListWithoutDoors = new List<RebarCurve>();
        using (SubTransaction tr = new SubTransaction(_selectedElement.Document))
        {
            tr.Start();
            try
            {
                if (noDoors)
                    GetElementWithoutBuiltInCategory(BuiltInCategory.OST_Doors);
                if (noWindows)
                    GetElementWithoutBuiltInCategory(BuiltInCategory.OST_Windows);
                
                if (DoubleUtilities.IsZero(offsetDist))
                    perimeterWithoutDoorsOrWindows = GetPerimeterProfileOnPlane(planeDistance,true).ToList();
                else
                {
                    perimeterWithoutDoorsOrWindows = GetOffsetInsideWallPerimeterOnPlane(offsetDist, planeDistance,true)
                        .ToList();
                }

                curvesListWithoutDoors = GetRebarCurves(perimeterWithoutDoorsOrWindows, true);
            }
            catch
            {
                
            }

            tr.RollBack();
        }
        
        var resultCurvesList = new List<RebarCurve>();
        for (int i = 0; i < curvesList.Count; i++)
        {
            var curMidPt = curvesList[i].Curve.GetMiddlePointOfCurve();
            if (!curvesListWithoutDoors.Exists(x => x.Curve.IsPointOnCurve(curMidPt)) 
                && curvesList[i].Curve is not Arc)
            {
                resultCurvesList.Add(curvesList[i]);
            }
        }

        if (resultCurvesList.Count != 0)
        {
            // Collects the points where any two kept edges meet; a kept edge whose start is not
            // among them begins a chain.
            var connectionPts = new List<XYZ>();
            foreach (var curve1 in resultCurvesList)
            {
                foreach (var curve2 in resultCurvesList)
                {
                    var pt = curve1.Curve.GetConnectionPoint(curve2.Curve);
                    if (pt != null)
                    {
                        connectionPts.Add(pt);
                    }
                }
            }
            
            
            var cornerCurves = resultCurvesList.FindAll(x => !connectionPts.Exists(y=>PointUtils.IsTwoPointsEqual(x.Curve.GetEndPoint(0), y)));
            foreach (var curve in cornerCurves)
            {
                // Rotates the list so the chain start comes first, then takes edges while each
                // connects to the one before. Example: edges A, B, C, D with a chain starting at C
                // become C, D, A, B, and the chain is C, D if D does not connect to A.
                var i = resultCurvesList.IndexOf(curve);
                var range = resultCurvesList.GetRange(i, resultCurvesList.Count - i);
                resultCurvesList.RemoveRange(i, resultCurvesList.Count - i);
                resultCurvesList.InsertRange(0, range);

                var resultCurveList = new List<RebarCurve>();
                for (int j = 0; j < resultCurvesList.Count; j++)
                {
                    if (j == 0)
                    {
                        resultCurveList.Add(resultCurvesList[j]);
                        continue;
                    }

                    if (!resultCurvesList[j - 1].Curve.AreConnected(resultCurvesList[j].Curve)) break;
                    resultCurveList.Add(resultCurvesList[j]);
                }

                rebarCurves.Add(resultCurveList);
                
            }
        }

        return rebarCurves;
    }
    /// <summary>
    /// Returns the openings that change when doors and windows are deleted, as RebarCurve lists. An
    /// opening counts when any of its curves has neither its start nor its end matching a curve in
    /// the filtered set. Openings made only of arcs are turned into squares when they form a circle
    /// and circleToSquare is set; other openings containing arcs are skipped.
    /// </summary>
    public List<List<RebarCurve>> GetOpeningsDoorOrWindowCurves(double planeDistance, bool noDoors = true, bool noWindows = true, bool circleToSquare = false)
    {
        var openingsCurves = GetOpeningsCurvesOnPlane(planeDistance);
        List<List<Curve>> openingsCurvesWithoutDoors = new List<List<Curve>>();
        using (SubTransaction tr = new SubTransaction(_selectedElement.Document))
        {
            tr.Start();
            try
            {
                if(noDoors)
                    GetElementWithoutBuiltInCategory(BuiltInCategory.OST_Doors);
                if (noWindows)
                    GetElementWithoutBuiltInCategory(BuiltInCategory.OST_Windows);
                
                openingsCurvesWithoutDoors =  GetOpeningsCurvesOnPlane(planeDistance);
            }
            catch
            {
                
            }

            tr.RollBack();
        }
        
        var rebarCurves = new List<List<RebarCurve>>();
        for (int i = 0; i < openingsCurves.Count; i++)
        {
            var check = new List<bool>();
            foreach (var curve in openingsCurves[i])
            {
                var curStartPt = curve.GetEndPoint(0);
                var curEndPt = curve.GetEndPoint(1);
                var res = openingsCurvesWithoutDoors.Exists(x =>
                    x.Exists(y => curStartPt.IsTwoPointsEqual(y.GetEndPoint(0)) || curEndPt.IsTwoPointsEqual(y.GetEndPoint(1))));
                check.Add(res);
                
            }
        
            if (check.Contains(false))
            {
                if (openingsCurves[i].All(x => x is Arc)
                    && CurveShapeGenerator.DoesCurvesFormACircle(openingsCurves[i]) && circleToSquare)
                {
                    openingsCurves[i] = CurveShapeGenerator.GetSquareFromCircle(openingsCurves[i], HorizontalDirection, VerticalDirection);
                    var newCurve = GetRebarCurves(openingsCurves[i]);
                    rebarCurves.Add(newCurve);
                }
                else if (!openingsCurves[i].Any(x => x is Arc))
                {
                    var newCurve = GetRebarCurves(openingsCurves[i]);
                    rebarCurves.Add(newCurve);
                }
            }
        }

        return rebarCurves;
    }

    /// <summary>
    /// Section openings computed with all doors and windows deleted and then rolled back; loops
    /// containing arcs are dropped when removeArc is true, and an exception leaves the list
    /// gathered so far.
    /// </summary>
    public List<List<Curve>> GetOpeningsCurvesNoDoorsNoWindows(double planeDistance, bool removeArc = true)
    {
        var openingsCurves = new List<List<Curve>>();
        using (SubTransaction tr = new SubTransaction(_selectedElement.Document))
        {
            tr.Start();
            try
            {
                GetElementWithoutBuiltInCategory(BuiltInCategory.OST_Doors);
                GetElementWithoutBuiltInCategory(BuiltInCategory.OST_Windows);
                
                openingsCurves =  GetOpeningsCurvesOnPlane(planeDistance);
                for (int i = openingsCurves.Count - 1; i >= 0 ; i--)
                {
                    if (openingsCurves[i].Exists(x => x is Arc) & removeArc)
                    {
                        openingsCurves.RemoveAt(i);
                    }
                }
            }
            catch
            {
                
            }

            tr.RollBack();
        }

        return openingsCurves;
    }

    /// <summary>
    /// Wraps each perimeter curve with its own, previous and next direction vectors (the list is
    /// treated as closed), their crosses with WallNormal, the folded corner angles and a side name.
    /// Arc directions run from the center to the midpoint. Arcs serve as neighbours for the curves
    /// next to them but are not returned themselves.
    /// </summary>
    public List<RebarCurve> GetRebarCurves(List<Curve> perimeter, bool clockWise = false)
    {
        var resultRebarCurves = new List<RebarCurve>();
        for (int i = 0; i < perimeter.Count; i++)
        {
            var rebarCurve = new RebarCurve {Curve = perimeter[i]};
            rebarCurve.OriginMidPoint = perimeter[i].GetMiddlePointOfCurve();
            rebarCurve.CurVector = perimeter[i] is Arc 
                ? VectorUtils.GetVector(((Arc) perimeter[i]).Center, rebarCurve.OriginMidPoint)
                : perimeter[i].GetVectorOfCurve();
            
            var curPrev = i == 0 ? perimeter.Last() : perimeter[i - 1];
            var curNext = i < perimeter.Count - 1 ? perimeter[(i + 1)] : perimeter[0];
            
            rebarCurve.PrevVector = curPrev is Arc 
                ? VectorUtils.GetVector(((Arc) curPrev).Center, curPrev.GetMiddlePointOfCurve())
                : curPrev.GetVectorOfCurve();
            
            rebarCurve.NextVector = curNext is Arc 
                ? VectorUtils.GetVector(((Arc) curNext).Center, curNext.GetMiddlePointOfCurve())
                : curNext.GetVectorOfCurve();
            rebarCurve.CrossVector = rebarCurve.CurVector.CrossProduct(WallNormal);
            rebarCurve.PrevCrossVector = rebarCurve.PrevVector.CrossProduct(WallNormal);
            rebarCurve.NextCrossVector = rebarCurve.NextVector.CrossProduct(WallNormal);
            

            // Both angles are measured in the wall plane in the range 0 to 2π and folded so that a
            // value below π becomes π minus it.
            var currentAngle = rebarCurve.PrevVector.AngleOnPlaneTo(rebarCurve.CurVector, WallNormal);
        
            if (currentAngle < Math.PI)
                currentAngle = Math.PI - currentAngle;
        
            var nextAngle = rebarCurve.CurVector.AngleOnPlaneTo(rebarCurve.NextVector, WallNormal);
        
            if (nextAngle < Math.PI)
                nextAngle = Math.PI - nextAngle;

            rebarCurve.PrevAngle = currentAngle;
            rebarCurve.NextAngle = nextAngle;

            var angleOnHorz = rebarCurve.CurVector.AngleOnPlaneTo(HorizontalDirection, WallNormal);
            var angleOnVert = rebarCurve.CurVector.AngleOnPlaneTo(VerticalDirection, WallNormal);

            // Axis-aligned curves are named directly: along HorizontalDirection gives Bottom,
            // otherwise Top; along VerticalDirection gives Right, otherwise Left.
            if (rebarCurve.CurVector.IsHorizontal())
            {
                rebarCurve.Side =
                    rebarCurve.CurVector.IsVectorsEqual(HorizontalDirection) ? PositionName.Bottom : PositionName.Top;
            }
            else if(rebarCurve.CurVector.IsVertical())
            {
                rebarCurve.Side =
                    rebarCurve.CurVector.IsVectorsEqual(VerticalDirection) ? PositionName.Right : PositionName.Left;
            }
            else
            {
                // Sloped curves use 45° sectors. On the HorizontalDirection side, an angle to
                // horizontal below π/4 or above 7π/4 gives Bottom; on the other side, between 3π/4
                // and 5π/4 gives Top. The rest is Right when within π/4 of vertical and Left
                // otherwise. Example: 0.2 rad from horizontal on the forward side gives Bottom.
                if (rebarCurve.CurVector.IsVectorPointingToSide(HorizontalDirection, 0))
                {
                    if (angleOnHorz < Math.PI/4 || angleOnHorz > 7*Math.PI/4)
                        rebarCurve.Side = PositionName.Bottom;
                    else if (angleOnVert < Math.PI/4 || angleOnVert > 7*Math.PI/4)
                        rebarCurve.Side = PositionName.Right;
                    else
                        rebarCurve.Side = PositionName.Left;
                }
                else
                {
                    if (angleOnHorz < 5 * Math.PI/4 && angleOnHorz > 3*Math.PI/4)
                        rebarCurve.Side = PositionName.Top;
                    else if (angleOnVert < Math.PI/4 || angleOnVert > 7*Math.PI/4)
                        rebarCurve.Side = PositionName.Right;
                    else
                        rebarCurve.Side = PositionName.Left;
                }
            }

            if (!(perimeter[i] is Arc))
                resultRebarCurves.Add(rebarCurve);
        }
        
        return resultRebarCurves;
    }

    /// <summary>
    /// Reads the exterior, interior and other cover parameters of the host wall as element ids and
    /// stores each RebarCoverType distance. An exception leaves the remaining covers at their
    /// previous values.
    /// </summary>
    private void GetWallModelCovers()
    {
        try
        {
            var _element = _selectedElement is Wall
                ? _selectedElement
                : HostObjectUtilities.GetParentHostObject(_selectedElement);
            var extCover = _element.get_Parameter(BuiltInParameter.CLEAR_COVER_EXTERIOR).AsElementId();
            var rebarCover1 = Doc.GetElement(extCover) as RebarCoverType;
            ModelExteriorCover = rebarCover1 != null ? rebarCover1.CoverDistance : 0;
            
            var intCover = _element.get_Parameter(BuiltInParameter.CLEAR_COVER_INTERIOR).AsElementId();
            var rebarCover2 = Doc.GetElement(intCover) as RebarCoverType;
            ModelInteriorCover = rebarCover2 != null ? rebarCover2.CoverDistance : 0;
            
            var otherCover = _element.get_Parameter(BuiltInParameter.CLEAR_COVER_OTHER).AsElementId();
            var rebarCover3 = Doc.GetElement(otherCover) as RebarCoverType;
            ModelOtherCover = rebarCover3 != null ? rebarCover3.CoverDistance : 0;
        }
        catch
        {
            
        }
    }
    
    /// <summary>
    /// Collects all wall sweeps in the document and keeps those whose host ids include the id of
    /// the wall or of the part's parent host.
    /// </summary>
    private List<Element> GetSweepsInWall()
    {
        var sweeps = ElementTypesCollector.GetWallSweeps(_selectedElement.Document);
        var hostId = _selectedElement is Wall
            ? _selectedElement.Id.IntOrLong()
            : HostObjectUtilities.GetParentHostObject(_selectedElement).Id.IntOrLong();

        return sweeps.FindAll(x => x.GetHostIds().Select(y => y.IntOrLong()).Contains(hostId)).Select(x=>(Element)x).ToList();
    }

    /// <summary>
    /// Ищет часть, к которой относится текущий элемент
    /// </summary>
    private Element GetPartByElement()
    {
        var selectedIds    = new List<ElementId>() {_selectedElement.Id};
        var selectedParts = new List<Part>();
        // Parts are created only when the element is valid for them, and the document is
        // regenerated so the new parts can be queried below.
        if (PartUtils.AreElementsValidForCreateParts(Doc, selectedIds))
        {
            try
            {
                PartUtils.CreateParts(Doc, selectedIds);
            }
            catch (Exception e)
            {
                throw;
            }
            Doc.Regenerate();
        }
        foreach (var eid in selectedIds)
        {
            if (PartUtils.HasAssociatedParts(Doc, eid))
            {
                foreach (ElementId assocPartId in PartUtils.GetAssociatedParts(Doc, eid, true, true))
                {
                    Part assocPart = Doc.GetElement(assocPartId) as Part;
                    selectedParts.Add(assocPart);
                }
            }
        }
        Element partByLayer = null;
        // The warning dialog is prepared up front but shown only when binding fails.
        var taskDialog  = MessageGenerator.NoPartsWarning();
        try
        {
            var layers = HostObjectProfileUtilities.GetAllLayersOfElement(_selectedElement);
            if (layers.Count > 0)
            {
                // Binds layers to parts using XYZ.BasisZ and takes the first part of the layer
                // whose LayerIndexByLayer equals _layerInfo.Number. If no layer matches, the
                // lookup throws, the warning is shown, and the original element is used.
                var bindDict =
                    HostObjectProfileUtilities.BindLayersWithParts(layers, selectedParts, XYZ.BasisZ);
                if (bindDict.Count > 0)
                {
                    partByLayer = bindDict.Find(x => x.Item1.LayerIndexByLayer == _layerInfo.Number).Item2.First();
                }
                else
                {
                    partByLayer = _selectedElement;
                }
            }
            else
            {
                partByLayer = _selectedElement;
            }
        }
        catch (Exception ex)
        {
            taskDialog.Show();
            partByLayer = _selectedElement;
        }

        return partByLayer;
    }

    /// <summary>
    /// Names a perimeter edge's side. Exact axis matches are checked first: against
    /// HorizontalDirection gives Top, along it Bottom, against VerticalDirection Left, along it
    /// Right. A sloped edge within π/18 of vertical becomes Right and one at 17π/18 or more becomes
    /// Left; otherwise it is Top or Bottom depending on which side of HorizontalDirection it points
    /// to. Example: an edge 5° off vertical is Right.
    /// </summary>
    public PositionName GetPerimeterCurvePosition(RebarCurve curCurve)
    {
        var position = PositionName.Undefined;
        var angleOnVert = AngleUtils.GetAngle(VerticalDirection, curCurve.CurVector);
        if (curCurve.CurVector.IsVectorsEqual(HorizontalDirection.Negate()))
        {
            position = PositionName.Top;
        }
        else if(curCurve.CurVector.IsVectorsEqual(HorizontalDirection))
        {
            position = PositionName.Bottom;
        }
        else if(curCurve.CurVector.IsVectorsEqual(VerticalDirection.Negate()))
        {
            position = PositionName.Left;
        }
        else if (curCurve.CurVector.IsVectorsEqual(VerticalDirection))
        {
            position = PositionName.Right;
        }
        else 
        {
            if (curCurve.CurVector.IsVectorPointingToSide(HorizontalDirection.Negate(), 0))
            {
                if (DoubleUtilities.IsLessOrEqual(angleOnVert, Math.PI / 18))
                    position = PositionName.Right;
                else if(DoubleUtilities.IsMoreOrEqual(angleOnVert, 17 * Math.PI / 18))
                    position = PositionName.Left; 
                else 
                    position = PositionName.Top;
            }
            else
            {
                if (DoubleUtilities.IsLessOrEqual(angleOnVert, Math.PI / 18))
                    position = PositionName.Right;
                else if(DoubleUtilities.IsMoreOrEqual(angleOnVert, 17 * Math.PI / 18))
                    position = PositionName.Left; 
                else 
                    position = PositionName.Bottom;
                
                
            }
        }

        return position;
    }
}
