/*
 * Reads a corbel element's section and classifies its shape as a plain rectangle, a rectangle cut
 * at the bottom, a rectangle cut at the top, or undefined. It then derives the corbel's dimensions
 * and, when column vectors are supplied, its side of the column. Each constructor first sets
 * SectionType, then fills HeightShort and Length; the parameter step reads SectionType, so this
 * order must hold. Family constructors work on the family's chamfer-free section in XY. Instance
 * constructors work on the instance face in that face's UV space. The public width and length
 * queries measure a horizontal cut through the instance solid.
 */
using Autodesk.Revit.DB;
using SolleRen.GeometryAnalyzer.Analyzers;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Geometry;
using SolleRen.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors
{
    /// <summary>
    /// Extends FamilyDataCollector, using its Width, Height, Normal, direction vectors, sections
    /// and solids.
    /// </summary>
    public class CorbelDataCollector : FamilyDataCollector
    {
        /// <summary>
        /// Set once in the constructor, before HeightShort is computed.
        /// </summary>
        public SectionShape SectionType { get; }
        /// <summary>
        /// Stays 0 unless SectionType is RectCutBot or RectCutTop.
        /// </summary>
        public double HeightShort { get; set; }
        public double Length { get; set; }
        /// <summary>
        /// Set only by the constructor that receives column vectors; otherwise it keeps its
        /// default.
        /// </summary>
        public PositionName CorbelPos { get; }

        public CorbelDataCollector(Element element, bool removeInserts = false)
            : base(element, removeInserts)
        {
            SectionType = GetFamilyCorbelSectionType();
            GetColumnParametersByFamilyType();
            Length = GetCorbelLength();
        }

        public CorbelDataCollector(Element element, double param, bool removeInserts = false)
            : base(element, param, removeInserts)
        {
            SectionType = GetInstanceCorbelSectionType();
            GetCorbelParametersByInstanceType();
            Length = GetCorbelLength();
        }

        public CorbelDataCollector(Element element, double param, XYZ columnNormal, XYZ columnFacing, bool removeInserts = false)
            : base(element, param, columnNormal, removeInserts)
        {
            SectionType = GetInstanceCorbelSectionType();
            GetCorbelParametersByInstanceType();
            Length = GetCorbelLength();
            CorbelPos = GetCorbelPosition(columnNormal, columnFacing);
        }

        #region FamilySettings

        /// <summary>
        /// Classifies the section using the clipper result. No clipper pieces and four curves give
        /// Rect. One three-point piece, four curves and a curve as long as Width give a cut shape.
        /// Anything else stays Undefined.
        /// </summary>
        private SectionShape GetFamilyCorbelSectionType()
        {
            var section = _familySectionNoChamfer.ToList();
            // The same scale goes to both clipper helpers so their coordinates agree.
            int clipperScale = 1000000;
            var clipperSolution = GetFamilyClipperSolution(section, clipperScale);
            GetLoopsByClipperSolution(clipperSolution, clipperScale);

            Curve minLengthInside = section.FirstOrDefault(x => x.Length.IsDoublesEqual(Width));
            Curve maxHeightInside = section.FirstOrDefault(x => x.Length.IsDoublesEqual(Height));

            // Rotates the list in place so a Width-long or Height-long curve comes first; the
            // start-point coordinates below follow that order.
            SortSectionByWidthOrHeightCurve(section);

            List<double> x_coords = new List<double>();
            List<double> y_coords = new List<double>();
            foreach (Curve curve in section)
            {
                x_coords.Add(curve.GetEndPoint(0).X);
                y_coords.Add(curve.GetEndPoint(0).Y);
            }

            // The section counts as cut at the bottom when the Width-long curve's midpoint Y
            // equals the largest start-point Y. If there is no such curve, this is false.
            bool maxHeightInsideBot = minLengthInside != null ? minLengthInside.GetMiddlePointOfCurve().Y.IsDoublesEqual(y_coords.Max()) : false;

            SectionShape sectionType = SectionShape.Undefined;

            if (clipperSolution.Count == 0 && section.Count == 4)
            {
                sectionType = SectionShape.Rect;
            }
            else if (clipperSolution.Count == 1 && section.Count == 4 && clipperSolution[0].Count == 3 && minLengthInside != null)
            {
                if (maxHeightInsideBot)
                {
                    sectionType = SectionShape.RectCutBot;
                }
                else
                {
                    sectionType = SectionShape.RectCutTop;
                }
            }

            return sectionType;
        }

        #endregion

        #region InstanceSettings

        /// <summary>
        /// Tries a small negative offset along HandleDirect. If the offset loop comes out longer
        /// than the original, the loop is flipped, so the helpers later see the loop in one
        /// orientation. If the offset throws, the loop is returned as it was.
        /// </summary>
        private CurveLoop GetClockwiseLoopByHandleDir(CurveLoop originLoop)
        {
            try
            {
                if (CurveLoop.CreateViaOffset(originLoop, -0.0003280839895 * 10, HandleDirect)
                    .GetExactLength() > originLoop.GetExactLength())
                {
                    originLoop.Flip();
                }
                return originLoop;
            }
            catch (Exception)
            {
                return originLoop;
            }
        }

        /// <summary>
        /// Follows the family classification, but works on the instance face profile. The
        /// Width-long curve must also be parallel to Normal in either direction. Heights are
        /// compared in the face's V coordinate instead of Y.
        /// </summary>
        public SectionShape GetInstanceCorbelSectionType()
        {
            Face face = _instanceFace;
            CurveArray instanceProfile = BaseProfileManager.CalculateProfileFromFace(face);
            CurveLoop instanceLoop = new CurveLoop();

            foreach (Curve crv in instanceProfile)
            {
                instanceLoop.Append(crv);
            }
            instanceLoop = GetClockwiseLoopByHandleDir(instanceLoop);

            var section = GetSectionWithNoChamfer(instanceLoop).ToList();

            int clipperScale = 1000000;
            var clipperSolution = GetInstanceClipperSolution(face, clipperScale);
            GetLoopsByClipperSolution(clipperSolution, clipperScale);

            Curve minLengthInside = section.FirstOrDefault(x => x.Length.IsDoublesEqual(Width)
                                && VectorUtils.GetVectorOfCurve(x).IsVectorsEqualAnySide(Normal));

            SortSectionByWidthOrHeightCurve(section);

            List<double> v_coords = new List<double>();
            List<double> u_coords = new List<double>();
            foreach (Curve curve in section)
            {
                try
                {
                    // Face.Project can throw for some points. The fallback projects onto the plane
                    // built from the planar face's origin and axes, so each curve still adds one
                    // coordinate pair.
                    IntersectionResult result = face.Project(curve.GetEndPoint(0));
                    v_coords.Add(result.UVPoint.V);
                    u_coords.Add(result.UVPoint.U);
                }
                catch (Exception)
                {
                    XYZ origin = (face as PlanarFace).Origin;
                    XYZ xvector = (face as PlanarFace).XVector;
                    XYZ yvector = (face as PlanarFace).YVector;
                    Plane plane = Plane.CreateByOriginAndBasis(origin, xvector, yvector);
                    plane.Project(curve.GetEndPoint(0), out UV uv, out double proj);
                    v_coords.Add(uv.V);
                    u_coords.Add(uv.U);
                }
            }

            bool maxHeightInsideBot = false;

            if (minLengthInside != null)
            {
                XYZ midPoint = minLengthInside.GetMiddlePointOfCurve();
                double result = face.Project(midPoint).UVPoint.V;
                // Compares with the largest V among the start points, as the family version does
                // with Y.
                maxHeightInsideBot = result.IsDoublesEqual(v_coords.Max());
            }

            SectionShape sectionType = SectionShape.Undefined;

            if (clipperSolution.Count == 0 && section.Count == 4)
            {
                sectionType = SectionShape.Rect;
            }
            else if (clipperSolution.Count == 1 && section.Count == 4 && clipperSolution[0].Count == 3 && minLengthInside != null)
            {
                if (maxHeightInsideBot)
                {
                    sectionType = SectionShape.RectCutBot;
                }
                else
                {
                    sectionType = SectionShape.RectCutTop;
                }
            }

            return sectionType;
        }

        #endregion

        #region ColumnParameters

        private void GetColumnParametersByFamilyType()
        {
            List<Curve> section = _familySectionNoChamfer.ToList();
            SortSectionByWidthOrHeightCurve(section);
            if (SectionType == SectionShape.RectCutBot ||
                SectionType == SectionShape.RectCutTop)
            {
                // After rotation, indices 1 and 3 are the two sides next to the leading curve of a
                // four-curve loop. The shorter one is kept. Cut types are only assigned when the
                // section has four curves.
                HeightShort = section[1].Length <= section[3].Length ? section[1].Length : section[3].Length;
            }

        }

        private void GetCorbelParametersByInstanceType()
        {
            // Reorients the chamfer-free instance loop the same way the classification did, so the
            // index positions match.
            List<Curve> section = GetClockwiseLoopByHandleDir(_instanceSectionNoChamfer).ToList();
            SortSectionByWidthOrHeightCurve(section);
            if (SectionType == SectionShape.RectCutBot ||
                SectionType == SectionShape.RectCutTop)
            {
                // Indices 1 and 3 again assume a four-curve loop starting at the Width-long or
                // Height-long curve.
                HeightShort = section[1].Length <= section[3].Length ? section[1].Length : section[3].Length;
            }

        }

        /// <summary>
        /// Rotates the list without breaking its cyclic order. For example, [a, b, W, c] becomes
        /// [W, c, a, b]. The Width match wins over the Height match. If neither length is found,
        /// the list is left unchanged.
        /// </summary>
        private void SortSectionByWidthOrHeightCurve(List<Curve> section)
        {
            Curve fromWidth = section.FirstOrDefault(x => x.Length.IsDoublesEqual(Width));
            Curve fromHeight = section.FirstOrDefault(x => x.Length.IsDoublesEqual(Height));

            if (fromWidth != null)
            {
                int index = section.IndexOf(fromWidth);
                List<Curve> cutList = section.GetRange(index, (section.Count - index));
                section.RemoveRange(index, (section.Count - index));
                section.InsertRange(0, cutList);
            }
            else if (fromHeight != null)
            {
                int index = section.IndexOf(fromHeight);
                List<Curve> cutList = section.GetRange(index, (section.Count - index));
                section.RemoveRange(index, (section.Count - index));
                section.InsertRange(0, cutList);
            }
        }

        protected double GetCorbelLength()
        {
            // Takes the section face halfway along Normal and measures the U span of its UV
            // bounding box.
            Face face = GetSectionFaceAtParameter(InstanceSolid, 0.5, Normal);
            BoundingBoxUV bbox = face.GetBoundingBox();
            UV minPoint = bbox.Min;
            double length = bbox.Max.U - minPoint.U;
            return length;
        }

        public XYZ GetFaceAtColumnCenterPoint()
        {
            var faces = InstanceSolid.Faces.Cast<Face>().ToList();
            var transform = Transform.Identity;
            // Picks the solid face pointing against Normal and returns its center point.
            var facingFace = faces.GetFace(transform, Normal.Negate(), true);
            var midPoint = facingFace.GetFaceCenter();
            return midPoint;
        }

        private PositionName GetCorbelPosition(XYZ columnNormal, XYZ columnFacing)
        {
            PositionName position = PositionName.Undefined;

            // Facing and the right side are matched in one direction only, while the bottom test
            // accepts either sign; anything matched by none of them becomes Left.
            if (Normal.IsVectorsEqual(columnFacing))
            {
                // This check must run before the Bottom test. A Normal equal to columnFacing would
                // also pass Bottom's either-sign comparison.
                position = PositionName.Top;
            }
            else if (Normal.IsVectorsEqual(columnFacing.CrossProduct(columnNormal)))
            {
                // The right side is taken as columnFacing × columnNormal, in that operand order.
                position = PositionName.Right;
            }
            else if (Normal.IsVectorsEqualAnySide(columnFacing.Negate()))
            {
                position = PositionName.Bottom;
            }
            else
            {
                position = PositionName.Left;
            }

            return position;
        }

        /// <summary>
        /// Finds the head face pointing along FacingDirect and moves its center back by Height × (1
        /// − parameter). For example, Height 2 and parameter 0.25 move it back by 1.5. The solid is
        /// cut there with a plane spanned by −Normal and HandleDirect. The method returns the cut
        /// solid's face that points along FacingDirect.
        /// </summary>
        private Face GetCorbelHorFaceAtParameter(Solid solid, double parameter)
        {
            var faces = solid.Faces.Cast<Face>().ToList();
            var transform = Transform.Identity;
            var headFace = FaceUtils.GetFace(faces, transform, FacingDirect, true);
            XYZ midPoint = headFace.GetFaceCenter();
            XYZ offsetMidPoint = midPoint.OffsetPoint(Height * (1 - parameter), FacingDirect.Negate());
            XYZ splittingFaceNormal = Normal.Negate();
            XYZ splittingFaceXDir = HandleDirect;

            Plane splittingPlane;
            if (!(offsetMidPoint is null))
            {
                // Plane.CreateByOriginAndBasis takes the plane normal as the cross product of the
                // two basis vectors. That normal decides which half of the solid CutWithHalfSpace
                // keeps.
                splittingPlane = Plane.CreateByOriginAndBasis(offsetMidPoint, splittingFaceNormal, splittingFaceXDir);
            }
            else
            {
                var centroid = solid.ComputeCentroid();
                splittingPlane = Plane.CreateByOriginAndBasis(centroid, splittingFaceNormal, splittingFaceXDir);
            }

            Solid solid2 = BooleanOperationsUtils.CutWithHalfSpace(solid, splittingPlane);
            // When the cut produces no solid, the uncut head face is used instead.
            if (solid2 == null)
            {
                return headFace;
            }
            return solid2.Faces.Cast<Face>().ToList().GetFace(transform, FacingDirect, true);
        }

        /// <summary>
        /// Returns the U span of the bounding box of the face from the cut at this parameter.
        /// </summary>
        public double GetCorbelInstanceWidthAtParameter(double parameter)
        {
            Face face = GetCorbelHorFaceAtParameter(InstanceSolid, parameter);
            BoundingBoxUV bbox = face.GetBoundingBox();
            UV minPoint = bbox.Min;
            UV maxPoint = bbox.Max;
            double width = maxPoint.U - minPoint.U;
            return width;
        }

        /// <summary>
        /// Measures the same face as the width query, but over the V span.
        /// </summary>
        public double GetCorbelInstanceLengthAtParameter(double parameter)
        {
            Face face = GetCorbelHorFaceAtParameter(InstanceSolid, parameter);
            BoundingBoxUV bbox = face.GetBoundingBox();
            UV minPoint = bbox.Min;
            UV maxPoint = bbox.Max;
            double length = maxPoint.V - minPoint.V;
            return length;
        }

        #endregion
    }
}
