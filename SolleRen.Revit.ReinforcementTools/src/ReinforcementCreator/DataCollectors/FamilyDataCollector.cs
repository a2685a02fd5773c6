/*
 * Gathers geometric data for one structural family instance in a Revit model: its local axes, its
 * largest instance and family solids, cross-section loops with small corners removed, and a width
 * and height measured on sections cut along its length. Each constructor sets the directions
 * first, then the solids, then a section loop and the two sizes, and each step reads members set
 * by the one before it. Every instance section goes through GetSectionFaceAtParameter, which
 * builds and caches a length curve through the outermost end-face centers on first use and records
 * in _instSolidIsCut whether its last cut succeeded. Clipper helpers subtract a section from its
 * bounding rectangle, and GetElementSectionShape reads that difference together with the section
 * curves to classify the shape as round, rectangular, L or T.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

using SolleRen.CommonControls;
using SolleRen.ElementUtils;
using SolleRen.ElementExtentions;
using SolleRen.Geometry;
using SolleRen.Geometry.Extensions;
using SolleRen.GeometryAnalyzer.Analyzers;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Utilities;
using SolleRen.GeometryAnalyzer.ClipperLib;
using SolleRen.Revit.FramingExtensions4D;
using Autodesk.Revit.DB.Plumbing;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors
{
    /// <summary>
    /// Elements fall into three branches by category: columns, beams (framing whose cut-behavior
    /// check passes) and everything else, and most methods pick their axes from that branch.
    /// </summary>
    public class FamilyDataCollector
    {
        /// <summary>
        /// The constructors read FacingOrientation and HandOrientation through an "as
        /// FamilyInstance" cast with no null check, so the element is expected to be a
        /// FamilyInstance.
        /// </summary>
        public Element SelectedElement { get; }
        /// <summary>
        /// In the first constructor this is the largest of five sampled widths; in the other two it
        /// is measured at the clamped length coefficient. It is 0 when measuring throws.
        /// </summary>
        public double Width { get; }
        public double Height { get; }
        /// <summary>
        /// Largest solid taken from the symbol geometry, so it is in family coordinates rather than
        /// model coordinates; null when none is found or reading fails.
        /// </summary>
        public Solid FamilySolid { get; }
        /// <summary>
        /// Largest positive-volume solid in the instance geometry, in model coordinates; null when
        /// none is found.
        /// </summary>
        public Solid InstanceSolid { get; }
        /// <summary>
        /// Has no private setter, so only the constructors can change it; the third constructor may
        /// negate or replace it after it is first read.
        /// </summary>
        public XYZ FacingDirect { get; }
        public XYZ HandleDirect { get; }
        /// <summary>
        /// Computed once from the hand and facing axes as they stand at that point, and not
        /// recomputed when the third constructor later changes them.
        /// </summary>
        public XYZ Normal { get; }
        

        /// <summary>
        /// Assigned only by the first constructor and stays null otherwise.
        /// </summary>
        protected readonly CurveLoop _familySectionNoChamfer;
        /// <summary>
        /// Assigned only by the constructors that take a length coefficient and stays null after
        /// the first constructor.
        /// </summary>
        protected readonly CurveLoop _instanceSectionNoChamfer;
        protected readonly bool _isColumn;
        protected readonly bool _isBeam;
        /// <summary>
        /// Set as a side effect of GetFamilySectionFace.
        /// </summary>
        protected Face _familyFace;
        /// <summary>
        /// Set as a side effect of GetInstanceCrossSectionAtParameter, so it holds the most recent
        /// instance section.
        /// </summary>
        protected Face _instanceFace;
        /// <summary>
        /// Holds the result of the most recent GetSectionFaceAtParameter call only, so it must be
        /// read right after the call it belongs to.
        /// </summary>
        private bool _instSolidIsCut;
        /// <summary>
        /// Built on first use through the ??= in GetSectionFaceAtParameter and never rebuilt, so
        /// all later sections share the first length curve.
        /// </summary>
        protected Curve _lengthCurve;

        /// <summary>
        /// Order matters: Normal needs both axes, the solids must exist before any section is cut,
        /// and Width and Height cut instance sections through the length curve built from
        /// InstanceSolid.
        /// </summary>
        public FamilyDataCollector(Element element, bool removeInserts = false)
        {
            SelectedElement = element;
            _isColumn = CategoryUtils.IsElementOfCategory(SelectedElement, BuiltInCategory.OST_StructuralColumns);
            // Framing whose family reports 5 for the cut-behavior parameter is not treated as a
            // beam and falls into the third branch, which uses the negated hand axis as the length
            // direction.
            _isBeam = CategoryUtils.IsElementOfCategory(SelectedElement, BuiltInCategory.OST_StructuralFraming)
                      && ((SelectedElement as FamilyInstance).Symbol.Family.get_Parameter(
                                                    BuiltInParameter.STRUCTURAL_FRAMING_CUT_BEHAVIOR_PARAM)
                                                            .AsInteger() != 5);
            FacingDirect = GetFacingDirect();
            HandleDirect = GetHandleDirect();
            Normal = GetNormal();
            if (removeInserts)
            {
                // Runs before the solids are read, so any change it makes to the element is seen
                // by GetFamilySolid and GetInstanceSolid.
                CurveShapeGenerator.GetElementWithoutInserts(element);
            }
            
            FamilySolid = GetFamilySolid();
            InstanceSolid = GetInstanceSolid();
            // The family section is cut in family coordinates, so this loop is not directly
            // comparable with instance sections.
            _familySectionNoChamfer = GetSectionWithNoChamfer(GetFamilyCrossSection());
            // Samples the section at 0.1, 0.3, 0.5, 0.7 and 0.9 of the length and keeps the
            // maximum.
            Width = GetElementInstanceWidthMax();
            Height = GetElementInstanceHeightMax();
        }

        /// <summary>
        /// Measures the instance at one station along its length instead of taking the maximum over
        /// several stations.
        /// </summary>
        public FamilyDataCollector(Element element, double lengthCoeff, bool removeInserts = false)
        {
            SelectedElement = element;
            _isColumn = CategoryUtils.IsElementOfCategory(SelectedElement, BuiltInCategory.OST_StructuralColumns);
            _isBeam = CategoryUtils.IsElementOfCategory(SelectedElement, BuiltInCategory.OST_StructuralFraming)
                      && ((SelectedElement as FamilyInstance).Symbol.Family.get_Parameter(
                                                    BuiltInParameter.STRUCTURAL_FRAMING_CUT_BEHAVIOR_PARAM)
                                                            .AsInteger() != 5);
            FacingDirect = GetFacingDirect();
            HandleDirect = GetHandleDirect();
            Normal = GetNormal();
            if (removeInserts)
            {
                CurveShapeGenerator.GetElementWithoutInserts(element);
            }

            FamilySolid = GetFamilySolid();
            InstanceSolid = GetInstanceSolid();
            // Clamps the coefficient into the open interval (0, 1): 0 becomes 0.001 and 1.5
            // becomes 0.999, so the section plane never sits exactly on an end of the length
            // curve.
            if(lengthCoeff <= 0d) lengthCoeff = 0.001;
            else if (lengthCoeff >= 1d) lengthCoeff = 0.999;
            _instanceSectionNoChamfer = GetSectionWithNoChamfer(GetInstanceCrossSectionAtParameter(lengthCoeff));
            Width = GetElementInstanceWidthAtParameter(lengthCoeff);
            Height = GetElementInstanceHeightAtParameter(lengthCoeff);
        }
        /// <summary>
        /// Same as the previous constructor, but first aligns the facing axis with a given column
        /// normal.
        /// </summary>
        public FamilyDataCollector(Element element, double lengthCoeff, XYZ columnNormal, bool removeInserts = false)
        {
            SelectedElement = element;
            _isColumn = CategoryUtils.IsElementOfCategory(SelectedElement, BuiltInCategory.OST_StructuralColumns);
            _isBeam = CategoryUtils.IsElementOfCategory(SelectedElement, BuiltInCategory.OST_StructuralFraming)
                      && ((SelectedElement as FamilyInstance).Symbol.Family.get_Parameter(
                                                    BuiltInParameter.STRUCTURAL_FRAMING_CUT_BEHAVIOR_PARAM)
                                                            .AsInteger() != 5);
            FacingDirect = GetFacingDirect();
            HandleDirect = GetHandleDirect();
            Normal = GetNormal();
            // When the facing axis matches columnNormal only in the opposite sense, facing and
            // hand are both negated, which keeps the pair's orientation; when it matches in
            // neither sense, facing is replaced outright.
            if (FacingDirect.IsVectorsEqualAnySide(columnNormal) && !FacingDirect.IsVectorsEqual(columnNormal))
            {
                FacingDirect = FacingDirect.Negate();
                HandleDirect = HandleDirect.Negate();
            }else if (!FacingDirect.IsVectorsEqualAnySide(columnNormal))
            {
                FacingDirect = columnNormal;
                // Uses Normal as computed from the original axes, because Normal is not recomputed
                // after FacingDirect is replaced.
                HandleDirect = FacingDirect.CrossProduct(Normal);
            }

            if (removeInserts)
            {
                CurveShapeGenerator.GetElementWithoutInserts(element);
            }

            FamilySolid = GetFamilySolid();
            InstanceSolid = GetInstanceSolid();

            if (lengthCoeff <= 0d) lengthCoeff = 0.001;
            else if (lengthCoeff >= 1d) lengthCoeff = 0.999;
            _instanceSectionNoChamfer = GetSectionWithNoChamfer(GetInstanceCrossSectionAtParameter(lengthCoeff));
            Width = GetElementInstanceWidthAtParameter(lengthCoeff);
            Height = GetElementInstanceHeightAtParameter(lengthCoeff);
        }

        /// <summary>
        /// Returns the element's insertion point, which GetLocationCurve uses for the X and Y of a
        /// column's start.
        /// </summary>
        public XYZ GetLocationPoint()
        {
            return SelectedElement.GetLocationPointPoint();
        }

        //Calculate two points of centers of faces between which the length curve will be calculated
        private (XYZ, XYZ) GetStartAndEndPts()
        {
            // Length direction per branch: columns use Normal, beams HandleDirect, all others the
            // negated HandleDirect; the same choice recurs in the section methods.
            var direct = (_isColumn ? Normal : (_isBeam) ? HandleDirect : HandleDirect.Negate());
            var centerPt = InstanceSolid.ComputeCentroid();
            var cLineUnbound = Line.CreateUnbound(centerPt, direct);
            var identity = Transform.Identity;
            var instFaces = InstanceSolid.Faces.Cast<Face>().ToList();
            // Faces whose normals follow -direct are start candidates and those following +direct
            // are end candidates, so the resulting length curve runs along direct.
            var startFaces = FaceUtils.FindFacesByDirection(
                            direct.Negate(), identity, instFaces, true);
            var endFaces = FaceUtils.FindFacesByDirection(
                                direct, identity, instFaces, true);

            // When no face matches the direction exactly, any face whose normal points to that
            // side is accepted instead.
            if (startFaces.Count == 0)
                startFaces = instFaces.Where(
                    face => face.GetNormal().IsVectorPointingToSide(direct.Negate(), 0)).ToList();
            if (endFaces.Count == 0)
                endFaces = instFaces.Where(
                    face => face.GetNormal().IsVectorPointingToSide(direct, 0)).ToList();

            var startCenterPts = new List<XYZ>();
            var endCenterPts = new List<XYZ>();
            startFaces.ForEach(x => startCenterPts.Add(x.GetFaceCenter()));
            endFaces.ForEach(x => endCenterPts.Add(x.GetFaceCenter()));

            // Projecting the face centers onto the line through the centroid removes any sideways
            // offset, so the length curve stays on the element's centerline.
            for (var i = 0; i < startCenterPts.Count; i++)
            {
                startCenterPts[i] = ProjectionUtils.GetPointProjected(cLineUnbound, startCenterPts[i]);
            }

            for (var i = 0; i < endCenterPts.Count; i++)
            {
                endCenterPts[i] = ProjectionUtils.GetPointProjected(cLineUnbound, endCenterPts[i]);
            }

            // Keeps the candidate farthest from the centroid, e.g. projected centers at 2.0 and
            // 2.5 give the one at 2.5, so the outermost end face wins over inner steps. An empty
            // candidate list makes the index on the next line throw.
            startCenterPts = startCenterPts.OrderByDescending(
                                            x => x.GetDistance(centerPt, 0)).ToList();
            endCenterPts = endCenterPts.OrderByDescending(
                                            x => x.GetDistance(centerPt, 0)).ToList();

            return (startCenterPts[0], endCenterPts[0]);
        }

        //Calculate location curve of element
        public Curve GetLocationCurve()
        {
            // Columns whose lever-arm parameter is 0 get a vertical curve built from parameters;
            // all other elements, including non-columns (rule set to -1), use the stored location
            // curve.
            var locCurve = (Curve)null;
            var leverArmRule = (_isColumn) ?
                               SelectedElement.get_Parameter(BuiltInParameter.STRUCTURAL_LEVER_ARM_RULE)
                                            .AsInteger() : -1;
            if (_isColumn && leverArmRule == 0)
            {
                var insertionPt = GetLocationPoint();
                var baseLevelElevation = SelectedElement.Level().ProjectElevation;
                var baseHeightOffset = SelectedElement.get_Parameter(
                                                         BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM)
                                                      .AsDouble();
                // The start point keeps the insertion X and Y and takes Z from level elevation
                // plus base offset, e.g. elevation 10 and offset 0.5 give Z = 10.5.
                var startPt = new XYZ(insertionPt.X, insertionPt.Y, baseLevelElevation + baseHeightOffset);
                var columnLength = SelectedElement.get_Parameter(
                                                  BuiltInParameter.INSTANCE_LENGTH_PARAM)
                                               .AsDouble();
                locCurve = startPt.GetCurveFromPointByDirection(columnLength, XYZ.BasisZ);
            }
            else
            {
                locCurve = SelectedElement.GetLocationCurveCurve();
            }
            return locCurve;
        }

        /// <summary>
        /// Builds the centerline between the outermost start and end centers and caches it in
        /// _lengthCurve; GetSectionFaceAtParameter and GetFaceCenterPointByWidthHeight reach it
        /// through ??=.
        /// </summary>
        private Curve GetElementLengthCurve()
        {
            var (startCenterPts, endCenterPts) = GetStartAndEndPts();
            _lengthCurve = LineUtils.NewLine(startCenterPts, endCenterPts, true);
            return _lengthCurve;
        }

        /// <summary>
        /// Returns local Z-axis direction of element
        /// </summary>
        /// <returns>XYZ direction</returns>
        private XYZ GetFacingDirect()
        {
            // A flipped instance reports its facing axis in the unflipped sense, so it is negated
            // to match the geometry.
            var facingDirect = (SelectedElement as FamilyInstance).FacingOrientation;
            if ((SelectedElement as FamilyInstance).FacingFlipped)
            {
                facingDirect = facingDirect.Negate();
            }
            return facingDirect;
        }

        /// <summary>
        /// Returns local Y-axis direction of element
        /// </summary>
        /// <returns>XYZ direction</returns>
        private XYZ GetHandleDirect()
        {
            // The hand axis is negated when flipped, for the same reason as the facing axis.
            var handleDirect = (SelectedElement as FamilyInstance).HandOrientation;
            if ((SelectedElement as FamilyInstance).HandFlipped)
            {
                handleDirect = handleDirect.Negate();
            }
            return handleDirect;
        }

        /// <summary>
        /// Returns local X-axis direction of element
        /// </summary>
        /// <returns>XYZ direction</returns>
        private XYZ GetNormal()
        {
            // Cross product of hand and facing, e.g. hand (1,0,0) and facing (0,1,0) give (0,0,1).
            return HandleDirect.CrossProduct(FacingDirect);
        }

        //Returns largest solid of element instance
        public Solid GetInstanceSolid()
        {
            // Returns the largest solid with positive volume among the top-level geometry objects,
            // and otherwise the largest solid found inside a GeometryInstance; any exception
            // yields null.
            var instSolid = (Solid)null;
            try
            {
                var geoElement = SelectedElement.get_Geometry(new Options());
                try
                {
                    instSolid = geoElement.Where(geoSolid =>
                    {
                        if (geoSolid is Solid)
                        {
                            var sol = geoSolid as Solid;
                            return ((geoSolid as Solid) != null)
                                && (sol.Volume > 0);
                        };
                        return false;
                    })
                        .Select(geoSolid => geoSolid as Solid)
                        .OrderBy(x => x.Volume)
                        .LastOrDefault();
                }
                catch (Exception) { }

                // The loop overwrites instSolid for each GeometryInstance, so when there are
                // several, the result comes from the last one.
                if (instSolid == null)
                {
                    foreach (var gobj in geoElement)
                    {
                        var ginst = gobj as GeometryInstance;
                        if (ginst != null)
                        {
                            // Ordering by the nullable volume puts non-solids (null) first, so
                            // LastOrDefault gives the largest solid.
                            instSolid = ginst.GetInstanceGeometry()
                                .OrderBy(x => (x as Solid)?.Volume).LastOrDefault() as Solid;
                        }
                    }
                }
            }
            catch (Exception) { }            
            return instSolid;
        }

        //Returns the largest solid of the element family
        public Solid GetFamilySolid()
        {
            // For each GeometryInstance, takes the largest solid from its symbol geometry and,
            // failing that, from the symbol element's own geometry; a later instance overwrites an
            // earlier result.
            var famSolid = (Solid)null;
            try
            {
                foreach (GeometryObject gobj in SelectedElement.get_Geometry(new Options()))
                {
                    if (gobj is GeometryInstance geoInst)
                    {
                        try
                        {
                            famSolid = (geoInst.SymbolGeometry
                                               .OrderBy(x => (x as Solid)?.Volume)
                                               .LastOrDefault()) as Solid;
                        }
                        catch (Exception) { }

                        if (famSolid == null)
                        {
                            // Fallback that reads geometry from the symbol element itself and
                            // keeps only solids with positive volume.
                            famSolid = geoInst.GetDocument().GetElement(geoInst.GetSymbolGeometryId().SymbolId)
                                              .get_Geometry(new Options())
                                              .Where(famSolid => famSolid is Solid
                                                              && (famSolid as Solid).Volume > 0)
                                              .Select(famSolid => famSolid as Solid)
                                              .OrderBy(x => x.Volume)
                                              .LastOrDefault();
                        }
                    }
                }
            }
            catch (Exception) { return famSolid; }
            return famSolid;
        }

        /// <summary>
        /// Returns the family solid section face cut at the solid centroid (primary direction for column is {0,0,1})
        /// </summary>
        /// <param name="solid">Solid 3d figure</param>
        /// <returns>Family section face</returns>
        protected Face GetFamilySectionFace(Solid solid)
        {
            // Columns are cut across family Z and other elements across family X, because the
            // family solid is in family coordinates.
            var normal = (_isColumn) ? XYZ.BasisZ : XYZ.BasisX;
            // The plane normal is -normal, so CutWithHalfSpace keeps the half below the centroid
            // along normal, and the cut face on that half faces along +normal.
            var plane = Plane.CreateByNormalAndOrigin(normal.Negate(), solid.ComputeCentroid());
            var cuttingSolid = BooleanOperationsUtils.CutWithHalfSpace(solid, plane);
            if (cuttingSolid == null) return null;
            var faces = cuttingSolid.Faces.Cast<Face>().ToList();

            var identity = Transform.Identity;
            // Picks the face of the kept half that faces along normal, which is the cut face at
            // the centroid.
            _familyFace = faces.GetFace(identity, normal, true);
            return _familyFace;
        }

        protected CurveLoop GetFamilyCrossSection()
        {
            // CurveLoop.Append expects each curve to start where the previous one ends, so the
            // profile must come back as an ordered, connected chain.
            var crossSection = BaseProfileManager.CalculateProfileFromFace(GetFamilySectionFace(FamilySolid));
            var loop = new CurveLoop();
            foreach (Curve curve in crossSection)
            {
                loop.Append(curve);
            }
            return loop;
        }

        /// <summary>
        /// Returns the element instance cross section at the given length parameter
        /// </summary>
        /// <param name="param">Length parameter of the section</param>
        /// <returns>Cross section curves</returns>
        protected CurveLoop GetInstanceCrossSectionAtParameter(double param)
        {
            // Cuts the instance solid across its length direction at the given fraction and stores
            // the face in _instanceFace before converting its profile to a loop.
            var direction = (_isColumn) ? Normal : (_isBeam) ? HandleDirect : HandleDirect.Negate();
            _instanceFace = GetSectionFaceAtParameter(InstanceSolid, param, direction);
            var crossSection = BaseProfileManager.CalculateProfileFromFace(_instanceFace);
            var loop = new CurveLoop();
            foreach (Curve curve in crossSection)
            {
                loop.Append(curve);
            }
            return loop;
        }

        /// <summary>
        /// Offsets the loop inward by a fixed distance and then outward by the same distance. Any
        /// exception from either offset returns the input loop unchanged.
        /// </summary>
        protected CurveLoop GetSectionWithNoChamfer(CurveLoop crossSection)
        {
            try
            {
                var offset = 0.11482939633;
                var reducedLoop = GetSectionOffsetByLoopNormal(crossSection, -offset);
                return GetSectionOffsetByLoopNormal(reducedLoop, offset);
            }
            catch (Exception) { return crossSection; }
        }

        /// <summary>
        /// The sign that moves a loop inward depends on its winding, so the result is checked by
        /// perimeter: an inward offset must not lengthen the loop and an outward one must not
        /// shorten it.
        /// </summary>
        private CurveLoop GetSectionOffsetByLoopNormal(CurveLoop loop, double offset)
        {
            var normal = loop.GetPlane().Normal;
            var offsettedLoop = CurveLoop.CreateViaOffset(loop, offset, normal);
            var normalLength = loop.GetExactLength();
            var offsettedNormalLength = offsettedLoop.GetExactLength();
            if (offset < 0)
            {
                // Example: a 4 x 4 square has perimeter 16; if -0.1 yields 16.8 the sign was
                // outward, so the offset is redone with +0.1, giving 15.2. Lengths are rounded to
                // 5 decimals first so tiny differences do not trigger a retry.
                if (Math.Round(offsettedNormalLength, 5) > Math.Round(normalLength, 5))
                {
                    offsettedLoop = CurveLoop.CreateViaOffset(loop, -offset, normal);
                }
            }
            else
            {
                if (Math.Round(offsettedNormalLength, 5) < Math.Round(normalLength, 5))
                {
                    offsettedLoop = CurveLoop.CreateViaOffset(loop, -offset, normal);
                }
            }
            return offsettedLoop;
        }

        /// <summary>
        /// Turns the section into integer polygons by scaling coordinates, e.g. 0.5 ft times
        /// 1,000,000 gives 500000, then subtracts it from its bounding rectangle; each remaining
        /// piece is a notch missing from the rectangle.
        /// </summary>
        protected List<List<IntPoint>> GetFamilyClipperSolution(List<Curve> crossSection, int scale = 1000000)
        {
            var rectSection = new List<IntPoint>();
            var endPtsX = new List<double>();
            var endPtsY = new List<double>();

            foreach (var curve in crossSection)
            {
                // Columns are read in model X and Y and other elements in Y and Z, matching the
                // section axes of GetFamilySectionFace.
                if (_isColumn)
                {
                    // Only the start point of each curve is used, so an arc becomes a straight
                    // chord between its endpoints.
                    var crossSectionEndPt = new IntPoint(curve.GetEndPoint(0).X * scale, curve.GetEndPoint(0).Y * scale);
                    rectSection.Add(crossSectionEndPt);
                    endPtsX.Add(curve.GetEndPoint(0).X);
                    endPtsY.Add(curve.GetEndPoint(0).Y);
                }
                else
                {
                    var crossSectionEndPt = new IntPoint(curve.GetEndPoint(0).Y * scale, curve.GetEndPoint(0).Z * scale);
                    rectSection.Add(crossSectionEndPt);
                    endPtsX.Add(curve.GetEndPoint(0).Y);
                    endPtsY.Add(curve.GetEndPoint(0).Z);
                }
            }

            // An empty section list makes Min throw here, so at least one curve is required.
            var minX = endPtsX.Min();
            var maxX = endPtsX.Max();

            var minY = endPtsY.Min();
            var maxY = endPtsY.Max();

            var ptLeftBottom = new IntPoint(minX * scale, minY * scale);
            var ptRightBottom = new IntPoint(maxX * scale, minY * scale);
            var ptRightTop = new IntPoint(maxX * scale, maxY * scale);
            var ptLeftTop = new IntPoint(minX * scale, maxY * scale);

            var solidRect = new List<IntPoint>
                                 { ptLeftBottom, ptRightBottom, ptRightTop, ptLeftTop };

            var clipper = new Clipper();
            clipper.AddPath(solidRect, PolyType.ptSubject, true);
            clipper.AddPath(rectSection, PolyType.ptClip, true);

            var solution = new List<List<IntPoint>> { solidRect, rectSection };
            // The difference keeps only the parts of the rectangle outside the section: a
            // rectangular section leaves nothing, an L leaves one corner piece and a T leaves two.
            clipper.Execute(ClipType.ctDifference, solution, PolyFillType.pftEvenOdd);

            return solution;
        }

        /// <summary>
        /// Same difference as GetFamilyClipperSolution, but in the face's own UV space: the subject
        /// is the face's UV bounding rectangle and the clip is its profile without small corners.
        /// </summary>
        protected List<List<IntPoint>> GetInstanceClipperSolution(Face face, int scale = 1000000)
        {
            var faceBBox = face.GetBoundingBox();
            var faceUV0 = faceBBox.Min;
            var faceUV2 = faceBBox.Max;
            // The other two rectangle corners are built from min and max U and V in the order min,
            // (maxU, minV), max, (minU, maxV), so the four corners go once around the rectangle.
            var faceUV1 = new UV(faceUV2.U, faceUV0.V);
            var faceUV3 = new UV(faceUV0.U, faceUV2.V);

            var curveArray = BaseProfileManager.CalculateProfileFromFace(face);
            var instanceCurveLoop = new CurveLoop();
            foreach (Curve cv in curveArray)
            {
                instanceCurveLoop.Append(cv);
            }

            var instanceCurveLoopNoChamfer = GetSectionWithNoChamfer(instanceCurveLoop);
            var profilePts = new List<IntPoint>();
            foreach (var cv in instanceCurveLoopNoChamfer)
            {
                try
                {
                    // Points are taken from the loop with small corners removed, so a chamfer does
                    // not add extra vertices to the clip polygon.
                    var endpointUV = face.Project(cv.GetEndPoint(0));
                    var profilePt = new IntPoint(Math.Round(endpointUV.UVPoint.U, 6) * scale,
                                                 Math.Round(endpointUV.UVPoint.V, 6) * scale);
                    profilePts.Add(profilePt);
                }
                catch (Exception)
                {
                    // When Face.Project throws, the point is projected onto the face's plane
                    // instead; this branch reads PlanarFace members, so it serves planar faces
                    // only.
                    var origin = (face as PlanarFace).Origin;
                    var xVector = (face as PlanarFace).XVector;
                    var yVector = (face as PlanarFace).YVector;
                    Plane.CreateByOriginAndBasis(origin, xVector, yVector)
                                .Project(cv.GetEndPoint(0), out UV endpointUV, out _);
                    var profilePt = new IntPoint(Math.Round(endpointUV.U, 6) * scale,
                                                 Math.Round(endpointUV.V, 6) * scale);
                    profilePts.Add(profilePt);
                }
            }

            // Coordinates are rounded to 6 decimals before scaling, e.g. U = 0.3333337 becomes
            // 0.333334 and then 333334, so the rectangle and profile points round the same way.
            var faceUVPt0 = new IntPoint(Math.Round(faceUV0.U, 6) * scale, Math.Round(faceUV0.V, 6) * scale);
            var faceUVPt1 = new IntPoint(Math.Round(faceUV1.U, 6) * scale, Math.Round(faceUV1.V, 6) * scale);
            var faceUVPt2 = new IntPoint(Math.Round(faceUV2.U, 6) * scale, Math.Round(faceUV2.V, 6) * scale);
            var faceUVPt3 = new IntPoint(Math.Round(faceUV3.U, 6) * scale, Math.Round(faceUV3.V, 6) * scale);

            var faceSection = new List<IntPoint> { faceUVPt0, faceUVPt1, faceUVPt2, faceUVPt3 };

            var clipper = new Clipper();
            clipper.AddPath(faceSection, PolyType.ptSubject, true);
            clipper.AddPath(profilePts, PolyType.ptClip, true);

            var solution = new List<List<IntPoint>> { faceSection, profilePts };
            clipper.Execute(ClipType.ctDifference, solution, PolyFillType.pftEvenOdd);

            return solution;
        }

        /// <summary>
        /// Converts each integer path back into a closed loop in the plane X = 0: Clipper X becomes
        /// model Y and Clipper Y becomes model Z, e.g. (500000, 250000) at scale 1,000,000 becomes
        /// (0, 0.5, 0.25).
        /// </summary>
        protected List<CurveLoop> GetLoopsByClipperSolution(List<List<IntPoint>> solution, int scale)
        {
            var curves = new List<CurveLoop>();
            foreach (var listPt in solution)
            {
                var xyzPts = new List<XYZ>();
                foreach (var pt in listPt)
                {
                    xyzPts.Add(new XYZ(0, (double)pt.X / scale, (double)pt.Y / scale));
                }

                var lines = new List<Curve>();
                for (var i = 0; i < xyzPts.Count; i++)
                {
                    if (i < xyzPts.Count - 1)
                    {
                        lines.Add(LineUtils.NewLine(xyzPts[i], xyzPts[i + 1], true));
                    }
                    else
                    {
                        // The last point is joined back to the first, closing the loop.
                        lines.Add(LineUtils.NewLine(xyzPts[i], xyzPts[0], true));
                    }
                }
                curves.Add(CurveLoop.Create(lines));
            }
            return curves;
        }

        /// <summary>
        /// Cuts the solid with a plane at the given fraction of the length curve and returns the
        /// face that lies along the given direction. The length curve comes from InstanceSolid
        /// whatever solid is passed in.
        /// </summary>
        protected Face GetSectionFaceAtParameter(Solid solid, double lengthCoeff, XYZ direction)
        {
            if (lengthCoeff <= 0d) lengthCoeff = 0.001;
            else if (lengthCoeff >= 1d) lengthCoeff = 0.999;

            var centerCurve = _lengthCurve ??= GetElementLengthCurve();
            var identity = Transform.Identity;
            // The two plane basis vectors per branch; the plane normal is their cross product, so
            // the basis choice also decides which half CutWithHalfSpace keeps.
            var secNormal = (_isColumn) ? HandleDirect :
                            (_isBeam) ? FacingDirect : Normal;
            var secHandle = (_isColumn) ? FacingDirect.Negate() :
                            (_isBeam) ? Normal.Negate() : FacingDirect.Negate();
            // For elements in the third branch whose Normal equals the requested direction, the
            // basis switches to hand and facing, so the plane lies across Normal.
            if (!_isColumn && !_isBeam && Normal.IsVectorsEqual(direction))
            {
                secNormal = HandleDirect;
                secHandle = FacingDirect;
            }

            var plane = (Plane)null;
            if (centerCurve != null)
            {
                var startPt = new XYZ();
                try
                {
                    // The origin is found by passing a negative change to LenthenCurve: with
                    // length 10 and coefficient 0.3 the start gets -3 and its start point is
                    // taken; with 0.7 the coefficient becomes 0.3, the end gets -3 and its end
                    // point is taken.
                    if (lengthCoeff <= 0.5)
                    {
                        startPt = centerCurve.LenthenCurve(-centerCurve.Length * lengthCoeff, 0)
                                             .GetEndPoint(0);
                    }
                    else
                    {
                        lengthCoeff = 1 - lengthCoeff;
                        startPt = centerCurve.LenthenCurve(0, -centerCurve.Length * lengthCoeff)
                                             .GetEndPoint(1);
                    }
                }
                catch (Exception) { startPt = (lengthCoeff <= 0.5) ? centerCurve.GetEndPoint(0) : centerCurve.GetEndPoint(1); }
                plane = Plane.CreateByOriginAndBasis(startPt, secNormal, secHandle);
                
            }
            else
            {
                // Without a length curve the plane passes through the solid's centroid.
                plane = Plane.CreateByOriginAndBasis(solid.ComputeCentroid(), secNormal, secHandle);
            }

            // CutWithHalfSpace keeps the part of the solid on the positive side of the plane. A
            // null result means the cut failed, so the whole solid is used and _instSolidIsCut is
            // cleared, which makes GetFaceCenterPointByWidthHeight count this station's area as 0.
            var crossedSolid = BooleanOperationsUtils.CutWithHalfSpace(solid, plane);
            if (crossedSolid != null) _instSolidIsCut = true;
            else
            {
                crossedSolid = solid;
                _instSolidIsCut = false;
            }
                
            var crossSectionFaces = crossedSolid.Faces.Cast<Face>().ToList();
            var faces = FaceUtils.FindFacesByDirection(direction, identity, crossSectionFaces, true);
            // Each end of the curve is extended by 1% of its length before face centers are
            // projected onto it, so centers at or just past its ends still project onto the curve.
            centerCurve = centerCurve.LenthenCurve(centerCurve.Length * 0.01, centerCurve.Length * 0.01);

            var midPt = centerCurve.GetMiddlePointOfCurve();
            var facePts = new List<XYZ>();
            faces.ForEach(x => facePts.Add(x.GetFaceCenter()));
            var facesPointDict = new Dictionary<XYZ, Face>();
            for (var i = 0; i < facePts.Count; i++)
            {
                facePts[i] = ProjectionUtils.GetPointProjected(centerCurve, facePts[i]);
                facesPointDict.Add(facePts[i], faces[i]);
            }

            // Among faces facing the direction, returns the one whose projected center lies
            // farthest from the middle of the length curve; an empty face list makes First throw.
            return facesPointDict.OrderByDescending(x => x.Key.DistanceTo(midPt)).First().Value;
        }

        public XYZ GetFaceCenterPointByWidthHeight()
        {
            // Finds the cut at 0.1, 0.3, 0.5, 0.7 or 0.9 with the largest area and returns its
            // face center moved along the length curve to the middle station.
            var direction = (_isColumn) ? Normal : (_isBeam) ? HandleDirect : HandleDirect.Negate();
            var centerFaceList = new List<Face>();
            var centerFaceAreaList = new List<double>();

            var faceSectionAt01 = GetSectionFaceAtParameter(InstanceSolid, 0.1, direction);
            // The area must be read right after each call, because the next call overwrites
            // _instSolidIsCut.
            var faceSectionAt01Area = (_instSolidIsCut) ? faceSectionAt01.Area : 0d;
            centerFaceList.Add(faceSectionAt01);
            centerFaceAreaList.Add(faceSectionAt01Area);

            var faceSectionAt03 = GetSectionFaceAtParameter(InstanceSolid, 0.3, direction);
            var faceSectionAt03Area = (_instSolidIsCut) ? faceSectionAt03.Area : 0d;
            centerFaceList.Add(faceSectionAt03);
            centerFaceAreaList.Add(faceSectionAt03Area);

            var faceSectionAt05 = GetSectionFaceAtParameter(InstanceSolid, 0.5, direction);
            var faceSectionAt05Area = (_instSolidIsCut) ? faceSectionAt05.Area : 0d;
            centerFaceList.Add(faceSectionAt05);
            centerFaceAreaList.Add(faceSectionAt05Area);

            var faceSectionAt07 = GetSectionFaceAtParameter(InstanceSolid, 0.7, direction);
            var faceSectionAt07Area = (_instSolidIsCut) ? faceSectionAt07.Area : 0d;
            centerFaceList.Add(faceSectionAt07);
            centerFaceAreaList.Add(faceSectionAt07Area);

            var faceSectionAt09 = GetSectionFaceAtParameter(InstanceSolid, 0.9, direction);
            var faceSectionAt09Area = (_instSolidIsCut) ? faceSectionAt09.Area : 0d;
            centerFaceList.Add(faceSectionAt09);
            centerFaceAreaList.Add(faceSectionAt09Area);

            // When all areas are 0 (no cut succeeded), IndexOf finds index 0 and the center of the
            // 0.1 face is returned without a shift.
            var maxAreaIndex = centerFaceAreaList.IndexOf(centerFaceAreaList.Max());
            var centerPt = centerFaceList[maxAreaIndex].GetFaceCenter();

            if (centerFaceAreaList.Any(x => (x != 0)))
            {
                var centerCurve = _lengthCurve ??= GetElementLengthCurve();
                // Shifts toward the mid-length station, e.g. with length 10 and best face at 0.1
                // the center moves 4 along direction, and from 0.9 it moves 4 against it; at 0.5
                // it stays.
                if (maxAreaIndex == 0) centerPt = centerPt.OffsetPoint(centerCurve.Length * 0.4, direction);
                else if (maxAreaIndex == 1) centerPt = centerPt.OffsetPoint(centerCurve.Length * 0.2, direction);
                else if (maxAreaIndex == 3) centerPt = centerPt.OffsetPoint(centerCurve.Length * 0.2, direction.Negate());
                else if (maxAreaIndex == 4) centerPt = centerPt.OffsetPoint(centerCurve.Length * 0.4, direction.Negate());
            }
            return centerPt;
        }

        /// <summary>
        /// Clamps the coefficient like the constructors and returns the center of that single
        /// section face, with no shift.
        /// </summary>
        public XYZ GetFaceCenterPointByWidthHeightAtParam(double lengthCoeff)
        {
            if (lengthCoeff <= 0d) lengthCoeff = 0.001;
            else if (lengthCoeff >= 1d) lengthCoeff = 0.999;

            var direction = (_isColumn) ? Normal : (_isBeam) ? HandleDirect : HandleDirect.Negate();
            return GetSectionFaceAtParameter(InstanceSolid, lengthCoeff, direction).GetFaceCenter();
        }

        /// <summary>
        /// Measures the UV extents of the section face and decides which one is the height from the
        /// U tangent at the face's UV center: if that tangent is parallel to the side axis, height
        /// is the V extent, otherwise the U extent.
        /// </summary>
        public double GetElementInstanceHeightAtParameter(double parameter)
        {
            try
            {
                var direction = (_isColumn) ? Normal : (_isBeam) ? HandleDirect : HandleDirect.Negate();
                var faceAtParameter = GetSectionFaceAtParameter(InstanceSolid, parameter, direction);
                var boundingBoxUV = faceAtParameter.GetBoundingBox();
                var minUV = boundingBoxUV.Min;
                var maxUV = boundingBoxUV.Max;
                var midUV = (minUV + maxUV) / 2;
                var normalVector = faceAtParameter.ComputeDerivatives(midUV).BasisX;
                var sideVector = (_isColumn) ? HandleDirect : (_isBeam) ? FacingDirect : Normal;
                // Example: U spans 0..0.3 and V spans 0..0.6 with the U tangent along the side
                // axis, giving a height of 0.6 and, from the width method, a width of 0.3. Any
                // exception returns 0.
                return normalVector.IsVectorsEqualAnySide(sideVector) ? maxUV.V - minUV.V : maxUV.U - minUV.U;
            }
            catch (Exception) { return 0d; }
        }

        /// <summary>
        /// Mirror of the height method: with the U tangent parallel to the side axis, width is the
        /// U extent, otherwise the V extent; any exception returns 0.
        /// </summary>
        public double GetElementInstanceWidthAtParameter(double parameter)
        {
            try
            {
                var direction = (_isColumn) ? Normal : (_isBeam) ? HandleDirect : HandleDirect.Negate();
                var faceAtParameter = GetSectionFaceAtParameter(InstanceSolid, parameter, direction);
                var boundingBoxUV = faceAtParameter.GetBoundingBox();
                var minUV = boundingBoxUV.Min;
                var maxUV = boundingBoxUV.Max;
                var midUV = (minUV + maxUV) / 2;
                var normalVector = faceAtParameter.ComputeDerivatives(midUV).BasisX;
                var sideVector = (_isColumn) ? HandleDirect : (_isBeam) ? FacingDirect : Normal;
                return normalVector.IsVectorsEqualAnySide(sideVector) ? 
                       maxUV.U - minUV.U : maxUV.V - minUV.V;
            }
            catch (Exception) { return 0d; }
        }

        /// <summary>
        /// Measures the section width along a line offset from the face middle rather than across
        /// the whole bounding box, which matters for non-rectangular sections.
        /// </summary>
        public double GetElementInstanceWidthAyHeightAtParameter(double parameter, double checkHeight)
        {
            try
            {
                var direction = (_isColumn) ? Normal : (_isBeam) ? HandleDirect : HandleDirect.Negate();
                var faceAtParameter = GetSectionFaceAtParameter(InstanceSolid, parameter, direction);
                var boundingBoxUV = faceAtParameter.GetBoundingBox();
                var minUV = boundingBoxUV.Min;
                var maxUV = boundingBoxUV.Max;
                var midUV = (minUV + maxUV) / 2;
                var normalVector = faceAtParameter.ComputeDerivatives(midUV).BasisX;
                var pointOnFace = faceAtParameter.Evaluate(midUV);
                var faceLoopList = faceAtParameter.GetLoops();
                var sideVector = (_isColumn) ? HandleDirect : (_isBeam) ? FacingDirect : Normal;
                var length = normalVector.IsVectorsEqualAnySide(sideVector) ? 
                             maxUV.U - minUV.U : maxUV.V - minUV.V;
                var height = normalVector.IsVectorsEqualAnySide(sideVector) ? 
                             maxUV.V - minUV.V : maxUV.U - minUV.U;
                // Turns the full height into an offset from the face middle, e.g. height 2 and
                // checkHeight 0.3 give 2 / 2 - 0.3 = 0.7.
                height = height / 2 - checkHeight;
                var curve = pointOnFace.GetCurveFromMidPointByDirection(length, sideVector);
                // The measuring line runs along the side axis through the face middle and is moved
                // by that offset along side × direction.
                curve = CurveShapeGenerator.OffsetCurveByDirection(curve, sideVector.CrossProduct(direction), height);

                var intersectPts = new List<XYZ>();
                // Uses only the loop with the longest perimeter, the outer boundary of the face,
                // so the edges of inner holes are not intersected.
                foreach (var loop in faceLoopList.ToList().OrderByDescending(x => x.GetExactLength()).ToList().FirstOrDefault())
                {
                    var resPt = curve.GetCurvesIntersectionPoint(loop, null);
                    intersectPts.Add(resPt);
                }

                // The width becomes the distance between the first and last collected intersection
                // points; with none collected the bounding-box width is kept.
                if (intersectPts.Count != 0)
                    length = intersectPts.First().GetDistance(intersectPts.Last(), length);

                return length;
            }
            catch (Exception) { return 0d; }
        }

        /// <summary>
        /// Takes the largest of five sampled heights; a sample that throws counts as 0, so the
        /// result is 0 only when every sample is 0 or fails.
        /// </summary>
        protected double GetElementInstanceHeightMax()
        {
            var listWidth = new List<double>();
            var width01 = GetElementInstanceHeightAtParameter(0.1);
            var width02 = GetElementInstanceHeightAtParameter(0.3);
            var width03 = GetElementInstanceHeightAtParameter(0.5);
            var width04 = GetElementInstanceHeightAtParameter(0.7);
            var width05 = GetElementInstanceHeightAtParameter(0.9);
            listWidth.Add(width01);
            listWidth.Add(width02);
            listWidth.Add(width03);
            listWidth.Add(width04);
            listWidth.Add(width05);
            return listWidth.Max();
        }

        /// <summary>
        /// Same as the height maximum, but for widths; every sample cuts a fresh section, so this
        /// costs five cuts.
        /// </summary>
        protected double GetElementInstanceWidthMax()
        {
            var listWidth = new List<double>();
            var width01 = GetElementInstanceWidthAtParameter(0.1);
            var width02 = GetElementInstanceWidthAtParameter(0.3);
            var width03 = GetElementInstanceWidthAtParameter(0.5);
            var width04 = GetElementInstanceWidthAtParameter(0.7);
            var width05 = GetElementInstanceWidthAtParameter(0.9);
            listWidth.Add(width01);
            listWidth.Add(width02);
            listWidth.Add(width03);
            listWidth.Add(width04);
            listWidth.Add(width05);
            return listWidth.Max();
        }

        /// <summary>
        /// Also overwrites _instanceFace as a side effect of the cross-section call.
        /// </summary>
        public CurveLoop GetElementCrossSectionAtParam(double param)
        {
            return GetInstanceCrossSectionAtParameter(param);
        }

        /// <summary>
        /// Classifies the section from its curve count, the number and size of the clipper
        /// difference pieces, and where the width and height edges lie. Width and Height must
        /// already be set, because edges are matched against them by length.
        /// </summary>
        protected SectionShape GetElementSectionShape(List<List<IntPoint>> cilpperSolution, Face face, List<Curve> section)
        {
            const int scale = 1000000;
            var curveLoops = GetLoopsByClipperSolution(cilpperSolution, scale);

            // withTSection is true if any edge length equals Width or Height; it gates the T
            // shapes below.
            var withTSection = section.Exists(x => (x.Length.IsDoublesEqual(Width) || x.Length.IsDoublesEqual(Height)));
            var lineWidth = section.FirstOrDefault(x => x.Length.IsDoublesEqual(Width));
            var lineHeight = section.FirstOrDefault(x => x.Length.IsDoublesEqual(Height));

            // Changes the caller's list in place, so section[1] below refers to the rotated order.
            SortSectionByWidthOrHeightCurve(section);

            var dstValsV = new List<double>();
            var dstValsU = new List<double>();
            var dstValsZ = new List<double>();
            try
            {
                // Collects the UV of each edge midpoint on the face and its model Z; if projecting
                // throws, start points are projected onto the face's plane instead, which requires
                // a PlanarFace.
                foreach (var curve in section)
                {
                    var curveMiddlePt = curve.GetMiddlePointOfCurve();
                    var intersectRes = face.Project(curveMiddlePt);
                    dstValsV.Add(intersectRes.UVPoint.V);
                    dstValsU.Add(intersectRes.UVPoint.U);
                    dstValsZ.Add(curveMiddlePt.Z);
                }
            }
            catch (Exception)
            {
                var origin = (face as PlanarFace).Origin;
                var xVector = (face as PlanarFace).XVector;
                var yVector = (face as PlanarFace).YVector;
                var plane = Plane.CreateByOriginAndBasis(origin, xVector, yVector);
                foreach (var curve in section)
                {
                    plane.Project(curve.GetEndPoint(0), out UV uvPt, out _);
                    dstValsV.Add(uvPt.V);
                    dstValsU.Add(uvPt.U);
                    dstValsZ.Add(curve.GetEndPoint(0).Z);
                }
            }
            var isTop = false;
            var isBot = false;
            var isCenter = false;
            if (lineWidth != null)
            {
                var centerPtWidth = lineWidth.GetMiddlePointOfCurve();
                // isTop is true when the width edge sits at the smallest Z and isBot when it sits
                // at the largest.
                isTop = centerPtWidth.Z.IsDoublesEqual(dstValsZ.Min());
                isBot = centerPtWidth.Z.IsDoublesEqual(dstValsZ.Max());
            }

            if (lineHeight != null)
            {
                var centerPtHeight = lineHeight.GetMiddlePointOfCurve();
                // isCenter is true when the height edge sits at the smallest U on the face.
                isCenter = face.Project(centerPtHeight).UVPoint.U.IsDoublesEqual(dstValsU.Min());
            }

            var shape = SectionShape.Undefined;
            // A section of exactly two arcs is round; two curves that are not both arcs leave the
            // shape Undefined.
            if (section.Count == 2)
            {
                if (section.TrueForAll(x => x is Arc))
                {
                    shape = SectionShape.Round;
                }
            }
            else if (cilpperSolution.Count == 0 && section.Count == 4)
            {
                shape = SectionShape.Rect;
            }
            else if (cilpperSolution.Count == 1 && section.Count == 6
                                                && cilpperSolution[0].Count == 4 && lineWidth != null)
            {
                if (section[1].Length.IsDoublesEqual(Height))
                {
                    if (isTop) shape = SectionShape.LRight;
                    else shape = SectionShape.LRight180;
                }
                else
                {
                    if (isTop) shape = SectionShape.LLeft;
                    else shape = SectionShape.LLeft180;
                }
            }
            else if (cilpperSolution.Count == 2 && section.Count == 8
                                                && cilpperSolution[0].Count == 4
                                                && cilpperSolution[1].Count == 4
                                                && curveLoops.Count == 2 && withTSection)
            {
                if (curveLoops[0].GetExactLength().IsDoublesEqual(curveLoops[1].GetExactLength()))
                {
                    if (isTop) shape = SectionShape.TInvertSym;
                    else if (isBot) shape = SectionShape.TSym;
                    else if (isCenter) shape = SectionShape.TInvertSym90;
                    else shape = SectionShape.TSym90;
                }
                else
                {
                    if (isTop) shape = SectionShape.TInvertNonSym;
                    else if (isBot) shape = SectionShape.TNonSym;
                    else if (isCenter) shape = SectionShape.TInvertNonSym90;
                    else shape = SectionShape.TNonSym90;
                }
            }

            // Undefined is returned for any case not matched above.
            return shape;
        }

        /// <summary>
        /// Rotates the list in place so the first edge of length Width, or else of length Height,
        /// comes first while keeping the cyclic order, e.g. [a, b, W, c] becomes [W, c, a, b]; with
        /// no match the list is left unchanged.
        /// </summary>
        protected void SortSectionByWidthOrHeightCurve(List<Curve> section)
        {
            var widthLine = section.FirstOrDefault(x => x.Length.IsDoublesEqual(Width));
            var heightLine = section.FirstOrDefault(x => x.Length.IsDoublesEqual(Height));

            if (widthLine != null)
            {
                var widthLineIndex = section.IndexOf(widthLine);
                var sect01 = section.GetRange(widthLineIndex, section.Count - widthLineIndex);
                section.RemoveRange(widthLineIndex, section.Count - widthLineIndex);
                section.InsertRange(0, sect01);
                return;
            }

            if (heightLine != null)
            {
                var widthLineIndex = section.IndexOf(heightLine);
                var sect01 = section.GetRange(widthLineIndex, section.Count - widthLineIndex);
                section.RemoveRange(widthLineIndex, section.Count - widthLineIndex);
                section.InsertRange(0, sect01);
            }
        }
    }

    
}
