/*
 * Works out where a fabric area should sit in one layer of a wall, from a configured fabric sheet
 * item, the wall's geometry data and the chosen sheet type. The constructor only captures settings
 * and wall vectors. GetPerimeterCurvesAndStartPt must be called before any public property is
 * read. It first calls GetPlaneDistances, which fills two shared plane-distance fields. From those
 * it builds the layout loops, the sheet direction, the alignment rules, the fabric location, the
 * origin point and an extra cover offset.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using SolleRen.Geometry;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.FabricSheet;
using SolleRen.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.WallTools.FabricSheet
{
    public class FabricSheetCreator
    {
        /// <summary>
        /// The first loop is the wall perimeter; each loop after it is one opening, and every loop
        /// lies on the computed layout plane.
        /// </summary>
        public List<CurveLoop> LayoutLoops { get; private set; }
        public XYZ OriginPt { get; private set; }
        public XYZ SheetDirection { get; private set; }
        public FabricLocation SheetLocation { get; private set; }
        /// <summary>
        /// Extra cover offset for the fabric area, in the same units as the covers and wire
        /// diameters. It is measured from the origin point to the chosen wall face line.
        /// </summary>
        public double AdditionalOffset { get; private set; }
        /// <summary>
        /// These public rules hold the configured rules after GetPerimeterCurvesAndStartPt has
        /// mirrored them, and possibly swapped them. They are not copies of the private fields.
        /// </summary>
        public FabricSheetAlignment HorLayoutRule { get; private set; }
        public FabricSheetAlignment VerLayoutRule { get; private set; }

        private readonly MajorRebar _majorBar;
        private readonly FabricLapSplicePosition _lapSplicePosition;
        private readonly double _exteriorCover;
        private readonly double _interiorCover;
        private readonly double _majorLapSpliceLength;
        private readonly double _minorLapSpliceLength;
        private readonly MajorRebar _sheetLayoutDirection;
        private readonly FabricSheetAlignment _horLayoutRule;
        private readonly FabricSheetAlignment _verLayoutRule;
        private readonly LayerSideName _coverSide;

        private readonly bool _useModelCovers;
        private readonly PersistModel _modelExteriorCover;
        private readonly PersistModel _modelInteriorCover;
        private readonly PersistModel _modelOtherCover;

        private readonly FabricSheetType _sheetType;
        private readonly WallDataCollector _elementData;
        private readonly XYZ _wallNormal;
        private readonly XYZ _faceNormal;
        private readonly XYZ _horDirection;
        private readonly XYZ _verDirection;

        private readonly double _layerWidth;
        private readonly double _wallWidth;
        /// <summary>
        /// Both distances are set only by GetPlaneDistances. Their difference decides how far the
        /// layout loops are shifted.
        /// </summary>
        private double _planeDist;
        private double _originPlaneDist;

        /// <summary>
        /// Only stores values; no geometry is built here. Layer width and full width are read from
        /// the collector once.
        /// </summary>
        public FabricSheetCreator(WallDataCollector elementData, FabricSheetItemInConfig config, FabricSheetType sheetType, CommonSettings commonSettings)
        {
            _majorBar = config.MajorBar;
            _lapSplicePosition = config.LapSplicePosition;
            _exteriorCover = config.ExteriorCover;
            _interiorCover = config.InteriorCover;
            _majorLapSpliceLength = config.MajorLapSpliceLength;
            _minorLapSpliceLength = config.MinorLapSpliceLength;
            _sheetLayoutDirection = config.SheetLayoutDirection;
            _horLayoutRule = config.HorLayoutRule;
            _verLayoutRule = config.VerLayoutRule;
            _coverSide = config.CoverSide;

            _useModelCovers = commonSettings.UseModelCovers;
            _modelExteriorCover = commonSettings.ExteriorCover;
            _modelInteriorCover = commonSettings.InteriorCover;
            _modelOtherCover = commonSettings.OtherCover;

            _sheetType = sheetType;
            _elementData = elementData;
            _wallNormal = _elementData.WallNormal;
            _faceNormal = _elementData.FaceNormal;
            _horDirection = _elementData.HorizontalDirection;
            _verDirection = _elementData.VerticalDirection;
            _layerWidth = _elementData.GetLayerWidth();
            _wallWidth = _elementData.GetAllWidth();
        }

        /// <summary>
        /// Until this runs, every public property keeps its default value (null for the loops and
        /// vectors).
        /// </summary>
        public void GetPerimeterCurvesAndStartPt()
        {
            // The plane distances must exist first, because the perimeter and opening offsets
            // below are taken on _planeDist.
            GetPlaneDistances();

            if (_sheetLayoutDirection == MajorRebar.Horizontal)
            {
                SheetDirection = _horDirection;
                // FabricStart and FabricEnd swap places and any other rule passes through. For
                // example, a configured FabricStart gives HorLayoutRule = FabricEnd.
                if (_horLayoutRule == FabricSheetAlignment.FabricStart)
                    HorLayoutRule = FabricSheetAlignment.FabricEnd;
                else if (_horLayoutRule == FabricSheetAlignment.FabricEnd)
                    HorLayoutRule = FabricSheetAlignment.FabricStart;
                else
                    HorLayoutRule = _horLayoutRule;
                VerLayoutRule = _verLayoutRule;
            }
            else
            {
                // When the sheet runs vertically, the configured horizontal rule feeds
                // VerLayoutRule and the configured vertical rule feeds HorLayoutRule. Each one is
                // mirrored the same way as above.
                SheetDirection = _verDirection;
                if (_horLayoutRule == FabricSheetAlignment.FabricStart)
                    VerLayoutRule = FabricSheetAlignment.FabricEnd;
                else if (_horLayoutRule == FabricSheetAlignment.FabricEnd)
                    VerLayoutRule = FabricSheetAlignment.FabricStart;
                else
                    VerLayoutRule = _horLayoutRule;

                if (_verLayoutRule == FabricSheetAlignment.FabricStart)
                    HorLayoutRule = FabricSheetAlignment.FabricEnd;
                else if (_verLayoutRule == FabricSheetAlignment.FabricEnd)
                    HorLayoutRule = FabricSheetAlignment.FabricStart;
                else
                    HorLayoutRule = _verLayoutRule;
            }

            // A non-zero exterior cover means the layer is measured from the exterior face. A
            // horizontal layout then gives TopOrExterior.
            if (!_exteriorCover.IsZero())
            {
                if (_majorBar == MajorRebar.Horizontal)
                {
                    SheetLocation = _sheetLayoutDirection == MajorRebar.Horizontal ?
                        FabricLocation.TopOrExterior : FabricLocation.BottomOrInterior;
                }
                else
                {
                    // This branch compares the layout direction's numeric value with 0 instead of
                    // with the enum member.
                    SheetLocation = (int)_sheetLayoutDirection == 0 ?
                        FabricLocation.TopOrExterior : FabricLocation.BottomOrInterior;
                }
            }
            else
            {
                // With a zero exterior cover, the location choice is the inverse of the branch
                // above.
                if (_majorBar == MajorRebar.Horizontal)
                {
                    SheetLocation = _sheetLayoutDirection == MajorRebar.Horizontal ?
                        FabricLocation.BottomOrInterior : FabricLocation.TopOrExterior;
                }
                else
                {
                    SheetLocation = (int)_sheetLayoutDirection == 0 ?
                        FabricLocation.BottomOrInterior : FabricLocation.TopOrExterior;
                }
            }

            var doc = _elementData.Doc;
            var modelExteriorCover = _elementData.ModelExteriorCover;
            var modelInteriorCover = _elementData.ModelInteriorCover;
            var modelOtherCover = _elementData.ModelOtherCover;

            var layoutLoops = new List<CurveLoop>();
            // The perimeter is offset inward by the model's other cover on the plane at
            // _planeDist.
            var wallPerimeter = _elementData.GetOffsetInsideWallPerimeterOnPlane(
                modelOtherCover, _planeDist, false);
            layoutLoops.Add(wallPerimeter);
            foreach (var openingCurves in _elementData.GetOffsetOpeningsCurvesOnPlane(
                modelOtherCover, _planeDist))
            {
                var originLoop = new CurveLoop();
                // Each opening's curves are appended in their given order, so they must already
                // form a closed, contiguous loop.
                openingCurves.ForEach(x => originLoop.Append(x));
                layoutLoops.Add(originLoop);
            }

            // The loops are shifted only when the plane differs from the cover plane (Center or
            // the opposite side). For example, layer width 0.8, exterior cover 0.1 and cover side
            // Internal give 0.7 − 0.1 = 0.6 along the wall normal. The direction is negated when
            // measuring from the interior.
            if (!_originPlaneDist.IsDoublesEqual(_planeDist))
            {
                var moveVektor = _exteriorCover.IsZero() ? _wallNormal.Negate() : _wallNormal;
                for (int i = 0; i < layoutLoops.Count; i++)
                {
                    var transform = Transform.CreateTranslation(moveVektor * (_planeDist - _originPlaneDist));
                    layoutLoops[i] = CurveLoop.CreateViaTransform(layoutLoops[i], transform);
                }
            }

            LayoutLoops = layoutLoops;

            // The location curve is taken on the plane of the perimeter loop's first curve. The
            // origin is the end that starts the curve when it runs along the horizontal direction,
            // and the far end otherwise.
            var wallCurve = _elementData.GetLocationCurveOnPlane(LayoutLoops[0].First());
            if (VectorUtils.IsVectorsEqual(VectorUtils.GetVectorOfCurve(wallCurve), _elementData.HorizontalDirection))
            {
                OriginPt = wallCurve.GetEndPoint(0);
            }
            else
            {
                OriginPt = wallCurve.GetEndPoint(1);
            }

            // The wire diameters are read from the sheet type's major and minor wire type
            // elements. They are only subtracted when the sheet sits on the far face.
            var majorDirectionWireSize = (doc.GetElement(
                _sheetType.MajorDirectionWireType) as FabricWireType).WireDiameter;
            var minorDirectionWireSize = (doc.GetElement(
                _sheetType.MinorDirectionWireType) as FabricWireType).WireDiameter;
            var wallExteriorLine = _elementData.GetWallExteriorLine();
            var wallInteriorLine = _elementData.GetWallInteriorLine();
            // The offset is the 2D distance from the origin to the face line, minus that face's
            // model cover. On the far face both wire diameters are also subtracted. For example,
            // distance 0.3, cover 0.05 and wires 0.01 and 0.008 give 0.232.
            if (!_exteriorCover.IsZero())
            {
                if (SheetLocation == FabricLocation.TopOrExterior)
                {
                    var pointProjected = ProjectionUtils.GetPointProjected(wallExteriorLine, OriginPt);
                    AdditionalOffset = OriginPt.Get2DDistance(pointProjected) - modelExteriorCover;
                }
                else
                {
                    var pointProjected = ProjectionUtils.GetPointProjected(wallInteriorLine, OriginPt);
                    AdditionalOffset = OriginPt.Get2DDistance(pointProjected) - 
                        modelInteriorCover - majorDirectionWireSize - minorDirectionWireSize;
                }
            }
            else
            {
                if (SheetLocation == FabricLocation.BottomOrInterior)
                {
                    var pointProjected = ProjectionUtils.GetPointProjected(wallInteriorLine, OriginPt);
                    AdditionalOffset = OriginPt.Get2DDistance(pointProjected) - modelInteriorCover;
                }
                else
                {
                    var pointProjected = ProjectionUtils.GetPointProjected(wallExteriorLine, OriginPt);
                    AdditionalOffset = OriginPt.Get2DDistance(pointProjected) - 
                        modelExteriorCover - majorDirectionWireSize - minorDirectionWireSize;
                }
            }
        }

        /// <summary>
        /// The cover plane is the configured cover on the measured side. The layout plane is half
        /// the layer width for Center, layer width minus cover for the opposite side, and the cover
        /// itself otherwise. For example, layer 0.8, interior cover 0.1 and External give 0.7.
        /// </summary>
        private void GetPlaneDistances()
        {
            if (!_exteriorCover.IsZero())
            {
                _originPlaneDist = _exteriorCover;
                if (_coverSide == LayerSideName.Center)
                    _planeDist = _layerWidth / 2.0;
                else if (_coverSide == LayerSideName.Internal)
                    _planeDist = _layerWidth - _exteriorCover;
                else
                    _planeDist = _exteriorCover;
            }
            else
            {
                _originPlaneDist = _interiorCover;
                if (_coverSide == LayerSideName.Center)
                    _planeDist = _layerWidth / 2.0;
                else if (_coverSide == LayerSideName.External)
                    _planeDist = _layerWidth - _interiorCover;
                else
                    _planeDist = _interiorCover;
            }
        }
    }
}
