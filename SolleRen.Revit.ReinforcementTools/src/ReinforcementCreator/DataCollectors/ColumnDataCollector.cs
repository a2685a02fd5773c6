/*
 * Reads a column element's cross-section, sorts it into round, rectangular, L or T in one of
 * several orientations, and records its flange and web dimensions. The family constructor works on
 * the base class's chamfer-free family section. The instance constructor rebuilds the section from
 * the instance face, turns the loop to run in one fixed direction and projects points into the
 * face's UV space. In both paths classification runs first, and the resulting SectionType picks
 * which sorted curve positions become which dimensions. The sort order and the index mapping must
 * therefore stay in step across classification and dimension reading.
 */
using System;
using System.Collections.Generic;
using SolleRen.GeometryAnalyzer.Analyzers;
using SolleRen.Utilities;
using Autodesk.Revit.DB;
using System.Linq;
using SolleRen.GeometryAnalyzer.ClipperLib;
using SolleRen.Geometry;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;

public class ColumnDataCollector : FamilyDataCollector
{
    /// <summary>
    /// Holds Undefined when no classification rule matches, and then no dimension property is set.
    /// </summary>
    public SectionShape SectionType { get; }
    public double FlangeWidth { get; set; }
    public double FlangeWidth2 { get; set; }
    public double WebWidth { get; set; }
    public double WebWidth2 { get; set; }
    public double FlangeHeight { get; set; }
    public double FlangeHeight2 { get; set; }
    public double WebHeight { get; set; }
    public double WebHeight2 { get; set; }

    public ColumnDataCollector(Element element, bool removeInserts = false) : base(element, removeInserts)
    {
        SectionType = GetFamilyColumnSectionType();

        GetColumnParametersByFamilyType();
    }

    /// <summary>
    /// Instance variant: the extra argument goes to the base constructor, and both classification
    /// and dimensions come from the instance face and the instance section.
    /// </summary>
    public ColumnDataCollector(Element element, double param, bool removeInserts = false) : base(element, param,
        removeInserts)
    {
        SectionType = GetInstanceColumnSectionType();

        GetColumnParametersByInstanceType();
    }

    /// <summary>
    /// بحسب مقاطع استفاده شده در تولید خاموت، مقطع ستون شناسایی می شود
    /// </summary>
    private SectionShape GetFamilyColumnSectionType()
    {
        // Classification rests on counts and positions. It checks how many polygons the clipper
        // solution holds and how many points each has, how many section curves there are, and
        // where the edge whose length equals Width or Height lies.
        var sectionCurves = _familySectionNoChamfer.ToList();
        var scale = 1000000;
        var clipperSolution = GetFamilyClipperSolution(sectionCurves, scale);

        // بررسی تغییر جهت هاب لوپ های موجود در سولوشن
        var clipperLoops = GetLoopsByClipperSolution(clipperSolution, scale);

        // بررسی وجود عرض و ارتفاع مقطع در بین منحنی های مقطع
        var hasWidthAndHeight = sectionCurves.Exists(x =>
            x.Length.IsDoublesEqual(Width) || x.Length.IsDoublesEqual(Height));
        // Both edges are looked up before sorting and take the first match, so if several edges
        // share that length only the earliest in the original order counts. Either edge may be
        // null, and the flags below then read false.
        var horticalSideCurve = sectionCurves.FirstOrDefault(x => x.Length.IsDoublesEqual(Width));
        var verticalSideCurve = sectionCurves.FirstOrDefault(x => x.Length.IsDoublesEqual(Height));

        SortSectionByWidthOrHeightCurve(sectionCurves);
        var yCords = new List<double>();
        var xCords = new List<double>();

        foreach (var curve in sectionCurves)
        {
            yCords.Add(curve.GetEndPoint(0).X); // .پلن فیس را در نظر می گیریم فلذا x نقش y را دارد
            xCords.Add(curve.GetEndPoint(0).Y);
        }

        // True when the Width-length edge's midpoint lies at the smallest Y among the curve start
        // points (xCords holds Y values). The next flag tests the largest Y instead.
        var horticalSideMiddlePointYCord = horticalSideCurve != null &&
                                           horticalSideCurve.GetMiddlePointOfCurve().Y.IsDoublesEqual(xCords.Min());

        var horticalSideBottomPointYCord = horticalSideCurve != null &&
                                           horticalSideCurve.GetMiddlePointOfCurve().Y.IsDoublesEqual(xCords.Max());

        // Compares the Height-length edge's midpoint X with the largest start-point X. The
        // instance path compares against the smallest U instead.
        var verticalSideLeftSideXCord = verticalSideCurve != null &&
                                        verticalSideCurve.GetMiddlePointOfCurve().X.IsDoublesEqual(yCords.Max());

        var type = SectionShape.Undefined;


        // Rules are tried in order and the first match wins. A section that matches none stays
        // Undefined, for example a six-curve section whose clipper polygon does not have four
        // points.
        if (sectionCurves.All(x => x is Arc) && CurveShapeGenerator.DoesCurvesFormACircle(sectionCurves))
        {
            type = SectionShape.Round;
        }

        else if (clipperSolution.Count == 0 && sectionCurves.Count == 4)
        {
            // No clipper polygons together with exactly four curves is read as a rectangle.
            type = SectionShape.Rect;
        }

        else if (clipperSolution.Count == 1 && sectionCurves.Count == 6)
        {
            // An L needs six curves, one clipper polygon of four points and an edge of length
            // Width. If that edge is missing, the type stays Undefined.
            if (clipperSolution[0].Count == 4 && horticalSideCurve != null)
            {
                // Example: if sorted curve 1 has a length equal to Height, the right-hand pair is
                // chosen, and a Width edge at the smallest Y then gives LRight while any other
                // position gives LRight180. Otherwise the left-hand pair is chosen the same way.
                if (sectionCurves[1].Length.IsDoublesEqual(Height))
                {
                    if (horticalSideMiddlePointYCord)
                        type = SectionShape.LRight;
                    else
                    {
                        type = SectionShape.LRight180;
                    }
                }
                else if (horticalSideMiddlePointYCord)
                    type = SectionShape.LLeft;
                else
                {
                    type = SectionShape.LLeft180;
                }
            }
        }

        else if (clipperSolution.Count == 2 && sectionCurves.Count == 8 && clipperSolution[0].Count == 4 &&
                 clipperSolution[1].Count == 4 && clipperLoops.Count == 2 && hasWidthAndHeight)
        {
            // Two clipper loops of equal exact length mark a symmetric T. For example, lengths 1.5
            // and 1.5 take the Sym branch, while 1.5 and 2.0 take NonSym. The three position flags
            // then choose the orientation in order, and the 90 variant without Invert is the
            // fallback.
            if (clipperLoops[0].GetExactLength().IsDoublesEqual(clipperLoops[1].GetExactLength()))
            {
                if (horticalSideMiddlePointYCord)
                {
                    type = SectionShape.TInvertSym;
                }
                else if (horticalSideBottomPointYCord)
                {
                    type = SectionShape.TSym;
                }
                else if (verticalSideLeftSideXCord)
                {
                    type = SectionShape.TInvertSym90;
                }
                else
                {
                    type = SectionShape.TSym90;
                }
            }
            else if (horticalSideMiddlePointYCord)
            {
                type = SectionShape.TInvertNonSym;
            }
            else if (horticalSideBottomPointYCord)
            {
                type = SectionShape.TNonSym;
            }
            else if (verticalSideLeftSideXCord)
            {
                type = SectionShape.TInvertNonSym90;
            }
            else
            {
                type = SectionShape.TNonSym90;
            }
        }

        return type;
    }

    /// <summary>
    /// Offsets the loop a small distance against Normal and compares lengths; an offset that comes
    /// out longer means the loop runs the other way, so it is flipped. Flip changes the loop that
    /// was passed in and returns that same object. If the offset throws, the loop comes back
    /// unchanged.
    /// </summary>
    private CurveLoop GetClockwiseLoopByPlanView(CurveLoop originLoop)
    {
        try
        {
            var rightDirectionLoop = CurveLoop.CreateViaOffset(originLoop, -0.0032808399, Normal.Negate());

            if (rightDirectionLoop.GetExactLength() > originLoop.GetExactLength())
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

    private SectionShape GetInstanceColumnSectionType()
    {
        var face = _instanceFace;
        // The face profile is copied into a new CurveLoop so it can be oriented and stripped of
        // chamfers before any counting.
        var profile = BaseProfileManager.CalculateProfileFromFace(face);
        var clockWiseLoop = new CurveLoop();
        foreach (Curve curve in profile)
        {
            clockWiseLoop.Append(curve);
        }

        clockWiseLoop = GetClockwiseLoopByPlanView(clockWiseLoop);

        var listSectionCurve = GetSectionWithNoChamfer(clockWiseLoop).ToList()
            .ToList(); // در این فرایند فیس با جهت رو به بالای خود بررسی می شود
        var scale = 1000000;
        // Unlike the curve list, the clipper solution here comes straight from the face.
        var clipperSolution = GetInstanceClipperSolution(face, scale);
        var clipperLoops = GetLoopsByClipperSolution(clipperSolution, scale);

        var hasWidthAndHeight = listSectionCurve.Exists(x =>
            x.Length.IsDoublesEqual(Width) || x.Length.IsDoublesEqual(Height));
        var horticalSideCurve = listSectionCurve.FirstOrDefault(x => x.Length.IsDoublesEqual(Width));
        var verticalSideCurve = listSectionCurve.FirstOrDefault(x => x.Length.IsDoublesEqual(Height));

        SortSectionByWidthOrHeightCurve(listSectionCurve);
        var yCord = new List<double>();
        var xCord = new List<double>();
        // Start points are projected into the face's UV space, with V going to yCord and U to
        // xCord. If projection throws, the points are projected instead onto a plane built from
        // the face's origin and its X and Y vectors, which needs the face to be a PlanarFace.
        try
        {
            foreach (var curve in listSectionCurve)
            {
                var result = face.Project(curve.GetEndPoint(0));
                yCord.Add(result.UVPoint.V);
                xCord.Add(result.UVPoint.U);
            }
        }
        catch (Exception e)
        {
            var origin = (face as PlanarFace).Origin;
            var xvec = (face as PlanarFace).XVector;
            var yvec = (face as PlanarFace).YVector;
            var plane = Plane.CreateByOriginAndBasis(origin, xvec, yvec);
            foreach (var curve in listSectionCurve)
            {
                ((Surface) plane).Project(curve.GetEndPoint(0), out var pr, out var distance);
                yCord.Add(pr.V);
                xCord.Add(pr.U);
            }
        }


        // The flags stay false when the matching Width or Height edge is missing, which pushes T
        // sections towards the TSym90 or TNonSym90 fallback.
        var horticalSideMiddlePointYCord = false;
        var horticalSideBottomPointYCord = false;
        var verticalSideLeftSideXCord = false;

        if (horticalSideCurve != null)
        {
            // Only the V of the Width edge's midpoint is compared: the smallest V sets the first
            // flag and the largest sets the second.
            var p2 = face.Project(horticalSideCurve.GetMiddlePointOfCurve()).UVPoint.V;
            horticalSideMiddlePointYCord = p2.IsDoublesEqual(yCord.Min());
            horticalSideBottomPointYCord = p2.IsDoublesEqual(yCord.Max());
        }

        if (verticalSideCurve != null)
        {
            verticalSideLeftSideXCord = face.Project(verticalSideCurve.GetMiddlePointOfCurve()).UVPoint.U
                .IsDoublesEqual(xCord.Min());
        }

        var type = SectionShape.Undefined;
        // Here Round means exactly two curves, both arcs. The family path instead needs every
        // curve to be an arc and the curves to form a circle. The remaining rules match the family
        // path.
        if (listSectionCurve.Count == 2)
        {
            if (listSectionCurve.TrueForAll(x => x is Arc))
            {
                type = SectionShape.Round;
            }
        }
        else if (clipperSolution.Count == 0 && listSectionCurve.Count == 4)
        {
            type = SectionShape.Rect;
        }
        else if (clipperSolution.Count == 1 && listSectionCurve.Count == 6)
        {
            if (clipperSolution[0].Count == 4 && horticalSideCurve != null)
            {
                if (listSectionCurve[1].Length.IsDoublesEqual(Height))
                {
                    if (horticalSideMiddlePointYCord)
                        type = SectionShape.LRight;
                    else
                    {
                        type = SectionShape.LRight180;
                    }
                }
                else if (horticalSideMiddlePointYCord)
                    type = SectionShape.LLeft;
                else
                {
                    type = SectionShape.LLeft180;
                }
            }
        }
        else if (clipperSolution.Count == 2 && listSectionCurve.Count == 8 && clipperSolution[0].Count == 4 &&
                 clipperSolution[1].Count == 4 && clipperLoops.Count == 2 && hasWidthAndHeight)
        {
            if (clipperLoops[0].GetExactLength().IsDoublesEqual(clipperLoops[1].GetExactLength()))
            {
                if (horticalSideMiddlePointYCord)
                {
                    type = SectionShape.TInvertSym;
                }
                else if (horticalSideBottomPointYCord)
                {
                    type = SectionShape.TSym;
                }
                else if (verticalSideLeftSideXCord)
                {
                    type = SectionShape.TInvertSym90;
                }
                else
                {
                    type = SectionShape.TSym90;
                }
            }
            else if (horticalSideMiddlePointYCord)
            {
                type = SectionShape.TInvertNonSym;
            }
            else if (horticalSideBottomPointYCord)
            {
                type = SectionShape.TNonSym;
            }
            else if (verticalSideLeftSideXCord)
            {
                type = SectionShape.TInvertNonSym90;
            }
            else
            {
                type = SectionShape.TNonSym90;
            }
        }

        return type;
    }

    /// <summary>
    /// Uses the same position mapping as the instance method and the beam collector. Index 0 is
    /// never read, and a section with too few curves for its type throws on indexing.
    /// </summary>
    private void GetColumnParametersByFamilyType()
    {
        var section = _familySectionNoChamfer.ToList();
        SortSectionByWidthOrHeightCurve(section);

        if (SectionType == SectionShape.LLeft || SectionType == SectionShape.LLeft180)
        {
            FlangeHeight = section[1].Length;
            FlangeWidth = section[2].Length;
            WebHeight = section[3].Length;
            WebWidth = section[4].Length;
        }
        else if (SectionType == SectionShape.LRight || SectionType == SectionShape.LRight180)
        {
            WebWidth = section[2].Length;
            WebHeight = section[3].Length;
            FlangeWidth = section[4].Length;
            FlangeHeight = section[5].Length;
        }
        else if (SectionType == SectionShape.TSym || SectionType == SectionShape.TSym90 ||
                 SectionType == SectionShape.TInvertSym || SectionType == SectionShape.TInvertSym90)
        {
            FlangeHeight = section[1].Length;
            FlangeWidth = section[2].Length;
            WebHeight = section[3].Length;
            WebWidth = section[4].Length;
        }
        else if (SectionType == SectionShape.TNonSym || SectionType == SectionShape.TNonSym90 ||
                 SectionType == SectionShape.TInvertNonSym || SectionType == SectionShape.TInvertNonSym90)
        {
            FlangeHeight = section[1].Length;
            FlangeWidth = section[2].Length;
            WebHeight = section[3].Length;
            WebWidth = section[4].Length;
            WebHeight2 = section[5].Length;
            FlangeWidth2 = section[6].Length;
            FlangeHeight2 = section[7].Length;
        }
    }

    private void GetColumnParametersByInstanceType()
    {
        // The stored instance section is oriented the same way as during classification before it
        // is sorted, so positions line up with the ones that chose SectionType. Because Flip works
        // in place, this call may also reverse the stored loop itself.
        var clockWiseSection = GetClockwiseLoopByPlanView(_instanceSectionNoChamfer).ToList();
        SortSectionByWidthOrHeightCurve(clockWiseSection);

        // Left L shapes read positions 1 to 4 as flange height, flange width, web height and web
        // width. Right L shapes read 2 to 5, starting with web width.
        if (SectionType == SectionShape.LLeft || SectionType == SectionShape.LLeft180)
        {
            FlangeHeight = clockWiseSection[1].Length;
            FlangeWidth = clockWiseSection[2].Length;
            WebHeight = clockWiseSection[3].Length;
            WebWidth = clockWiseSection[4].Length;
        }
        else if (SectionType == SectionShape.LRight || SectionType == SectionShape.LRight180)
        {
            WebWidth = clockWiseSection[2].Length;
            WebHeight = clockWiseSection[3].Length;
            FlangeWidth = clockWiseSection[4].Length;
            FlangeHeight = clockWiseSection[5].Length;
        }
        else if (SectionType == SectionShape.TSym || SectionType == SectionShape.TSym90 ||
                 SectionType == SectionShape.TInvertSym || SectionType == SectionShape.TInvertSym90)
        {
            // Symmetric T shapes use the same four positions as left L shapes.
            FlangeHeight = clockWiseSection[1].Length;
            FlangeWidth = clockWiseSection[2].Length;
            WebHeight = clockWiseSection[3].Length;
            WebWidth = clockWiseSection[4].Length;
        }
        else if (SectionType == SectionShape.TNonSym || SectionType == SectionShape.TNonSym90 ||
                 SectionType == SectionShape.TInvertNonSym || SectionType == SectionShape.TInvertNonSym90)
        {
            FlangeHeight = clockWiseSection[1].Length;
            FlangeWidth = clockWiseSection[2].Length;
            WebHeight = clockWiseSection[3].Length;
            WebWidth = clockWiseSection[4].Length;
            // Non-symmetric T shapes add positions 5 to 7 for the second web height, flange width
            // and flange height.
            WebHeight2 = clockWiseSection[5].Length;
            FlangeWidth2 = clockWiseSection[6].Length;
            FlangeHeight2 = clockWiseSection[7].Length;
        }
    }
}
