/*
 * Reads a beam element's cross-section, classifies its shape and records its flange and web
 * dimensions. Each constructor first lets the base class build the section without chamfers. It
 * then classifies the shape from either the family data or the instance face. Last, it fills the
 * dimension properties from that same section. BeamType must be set before GetBeamParametersByType
 * runs, because that value decides which curve positions are read.
 */
using Autodesk.Revit.DB;
using SolleRen.Revit.ReinforcementTools.Enums;
using System.Collections.Generic;
using System.Linq;
using SolleRen.GeometryAnalyzer.Analyzers;
using SolleRen.Geometry;
using SolleRen.Utilities;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;

public class BeamDataCollector : FamilyDataCollector
{
    /// <summary>
    /// Set once in a constructor and never changed afterwards; it picks which dimension properties
    /// GetBeamParametersByType fills.
    /// </summary>
    public SectionShape BeamType { get; }
    /// <summary>
    /// These properties stay at zero for Rect, Round, Undefined and any shape the parameter method
    /// does not list. The values ending in 2 are set only for the non-symmetric T shapes.
    /// </summary>
    public double FlangeWidth { get; set; }
    public double FlangeWidth2 { get; set; }
    public double WebWidth { get; set; }
    public double WebWidth2 { get; set; }
    public double FlangeHeight { get; set; }
    public double FlangeHeight2 { get; set; }
    public double WebHeight { get; set; }
    public double WebHeight2 { get; set; }

    public BeamDataCollector(Element element, bool removeInserts = false) : base(element, removeInserts)
    {
        BeamType = GetBeamFamilySectionType();

        GetBeamParametersByType(_familySectionNoChamfer.ToList());
    }

    /// <summary>
    /// Instance variant: the extra argument goes to the base constructor, and classification and
    /// dimensions come from the instance face and instance section instead of the family ones.
    /// </summary>
    public BeamDataCollector(Element element, double param, bool removeInserts = false) : base(element, param,
        removeInserts)
    {
        BeamType = GetBeamInstanceSectionType();

        GetBeamParametersByType(_instanceSectionNoChamfer.ToList());
    }

    private SectionShape GetBeamFamilySectionType()
    {
        var sectionCurves = _familySectionNoChamfer.ToList();
        // The scale factor goes to the clipper helper along with the curves, and the column
        // collector passes the same value.
        var clipperSolution = GetFamilyClipperSolution(sectionCurves, 1000000);

        return GetElementSectionShape(clipperSolution, _familyFace, sectionCurves);
    }

    private SectionShape GetBeamInstanceSectionType()
    {
        var sectionCurves = _instanceSectionNoChamfer.ToList();
        // Unlike the family path, the instance clipper solution is built from the face rather than
        // from the curve list.
        var clipperSolution = GetInstanceClipperSolution(_instanceFace, 1000000);

        return GetElementSectionShape(clipperSolution, _instanceFace, sectionCurves);
    }

    /// <summary>
    /// Every position below assumes the order SortSectionByWidthOrHeightCurve leaves in the list,
    /// and index 0 is never read. An L section needs at least six curves, since LRight reads index
    /// 5, and a non-symmetric T needs at least eight; with fewer, the indexing throws.
    /// </summary>
    private void GetBeamParametersByType(List<Curve> section)
    {
        SortSectionByWidthOrHeightCurve(section);

        // Left L shapes read positions 1 to 4 as flange height, flange width, web height and web
        // width. Right L shapes read 2 to 5 in reverse, starting with web width.
        if (BeamType == SectionShape.LLeft || BeamType == SectionShape.LLeft180)
        {
            FlangeHeight = section[1].Length;
            FlangeWidth = section[2].Length;
            WebHeight = section[3].Length;
            WebWidth = section[4].Length;
        }

        else if (BeamType == SectionShape.LRight || BeamType == SectionShape.LRight180)
        {
            WebWidth = section[2].Length;
            WebHeight = section[3].Length;
            FlangeWidth = section[4].Length;
            FlangeHeight = section[5].Length;
        }

        else if (BeamType == SectionShape.TSym || BeamType == SectionShape.TSym90 ||
                 BeamType == SectionShape.TInvertSym || BeamType == SectionShape.TInvertSym90)
        {
            // Symmetric T shapes read the same four positions as left L shapes.
            FlangeHeight = section[1].Length;
            FlangeWidth = section[2].Length;
            WebHeight = section[3].Length;
            WebWidth = section[4].Length;
        }
        else if (BeamType == SectionShape.TNonSym || BeamType == SectionShape.TNonSym90 ||
                 BeamType == SectionShape.TInvertNonSym || BeamType == SectionShape.TInvertNonSym90)
        {
            FlangeHeight = section[1].Length;
            FlangeWidth = section[2].Length;
            WebHeight = section[3].Length;
            WebWidth = section[4].Length;
            // Non-symmetric T shapes go on past the first four positions: 5 to 7 hold the second
            // web height, flange width and flange height.
            WebHeight2 = section[5].Length;
            FlangeWidth2 = section[6].Length;
            FlangeHeight2 = section[7].Length;
        }
    }
}
