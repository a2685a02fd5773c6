/*
 * Builds the centre-line curves for one row of reinforcement bars in a corbel on a column, and
 * groups copies of them for a Revit model. The constructor copies the corbel geometry, covers,
 * offsets, count and anchorage lengths into fields. GetOriginCurveByBarType traces one bar of the
 * configured row type. It uses corbel face points and the column cross width at the corbel's
 * height, and stores the combined corbel and column width in _totalWidth. GetMultiOriginCurves
 * copies that bar along the corbel length, across its width or up its height, and fits the copies
 * to a sloped bottom where the section has one. GetMultipleCurvesGrouped, the only public method,
 * regroups the result; _l1 and _count can change during these calls, and later steps read the
 * changed fields.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using SolleRen.Geometry;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

#endregion

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.ColumnTools.ColumnCorbelReinforcement
{
    /// <summary>
    /// Holds one row's settings and one corbel's geometry, and turns them into bar centre-line
    /// segments that are copied and grouped.
    /// </summary>
    public class ColumnCorbelRebarCurvesCreator
    {
        #region Fields

        /// <summary>
        /// Source of corbel face points, section shape, directions, and the corbel width at a
        /// parameter, which is used when copies are fitted to a sloped bottom.
        /// </summary>
        private readonly CorbelDataCollector _corbelData;

        /// <summary>
        /// Source of the column location curve and of the column section width or height read at a
        /// given height.
        /// </summary>
        private readonly ColumnDataCollector _columnData;

        /// <summary>
        /// Supplies the standard bend diameter, which decides whether short legs and hooks are
        /// kept.
        /// </summary>
        private readonly RebarBarType _rebarType;

        /// <summary>
        /// Cover plus half the bar diameter, so it locates the bar axis, not the bar surface; the
        /// corbel position picks which cover limits the clamp on _l1.
        /// </summary>
        private readonly double _topCover;

        private readonly double _botCover;

        private readonly double _leftCover;

        private readonly double _rightCover;

        /// <summary>
        /// Selects which bar shape, Bar1 to Bar8, is traced and how it is copied.
        /// </summary>
        private readonly RowPosition _barType;

        /// <summary>
        /// Number of bars in the row; it is not readonly because the Bar6 and Bar7/Bar8 layouts can
        /// reset it to 1.
        /// </summary>
        private int _count;

        /// <summary>
        /// Clearance from the corbel front face, the face reached along _normal.
        /// </summary>
        private readonly double _fOffset;

        /// <summary>
        /// Clearance from the far face of the column, or of the opposite corbel when parallel,
        /// where bars pass through the column.
        /// </summary>
        private readonly double _bOffset;

        /// <summary>
        /// Clearances from the two ends of the corbel along _handleDirect; copies are spaced
        /// between them.
        /// </summary>
        private readonly double _lOffset;

        private readonly double _rOffset;

        /// <summary>
        /// Bottom and top clearances, taken from the configuration's StartOffset and EndOffset and
        /// measured along _facingDirect.
        /// </summary>
        private readonly double _botOffset;

        private readonly double _topOffset;

        /// <summary>
        /// Anchorage length of the bottom leg into the column (Bar1, Bar4) or of the front vertical
        /// leg (Bar2); it is clamped in place so the leg stays inside the column cover.
        /// </summary>
        private double _l1;

        /// <summary>
        /// Anchorage of the top leg into the column; any part longer than the room left before
        /// _bOffset becomes a downward hook.
        /// </summary>
        private readonly double _l2;

        // Corbel's Info
        private SectionShape _sectionType;

        /// <summary>
        /// Points from the column toward the corbel front; its negation points into the column.
        /// </summary>
        private readonly XYZ _normal;

        /// <summary>
        /// Treated as up: top offsets are added along it, and bottom offsets along its negation.
        /// </summary>
        private XYZ _facingDirect;

        /// <summary>
        /// Runs along the corbel length; Bar1–Bar4 copies are stepped along it.
        /// </summary>
        private XYZ _handleDirect;

        /// <summary>
        /// Corbel depth at the column face; with _heightShort, the depth at the front of a
        /// RectCutBot section, it fixes the slope angle theta.
        /// </summary>
        private readonly double _height;

        private readonly double _heightShort;

        /// <summary>
        /// How far the corbel projects from the column face along _normal.
        /// </summary>
        private readonly double _width;

        /// <summary>
        /// Corbel extent along _handleDirect.
        /// </summary>
        private readonly double _length;

        /// <summary>
        /// Side of the column the corbel sits on; it picks the cover that limits _l1.
        /// </summary>
        private readonly PositionName _pos;

        /// <summary>
        /// Corbel width plus column cross width, with the corbel width doubled when parallel;
        /// GetOriginCurveByBarType writes it, and the copy and adjust methods read it afterwards.
        /// </summary>
        private double _totalWidth;

        /// <summary>
        /// When true, shapes span this corbel, the column and a second corbel on the opposite side.
        /// </summary>
        private bool _parallel;

        /// <summary>
        /// Model diameter of the bar, or 0 without a bar type; half of it is added to covers and
        /// offsets to reach the bar axis.
        /// </summary>
        private readonly double _barDiam;
        #endregion

        #region Constructors

        /// <summary>
        /// Copies the configuration and corbel values into fields, turning covers into distances to
        /// the bar axis.
        /// </summary>
        public ColumnCorbelRebarCurvesCreator(Element element,
                                        CorbelDataCollector corbelData,
                                        ColumnDataCollector columnData,
                                        ColumnCorbelItemInConfig rebarConfig,
                                        BeamCover covers,
                                        RebarBarType rebarType,
                                        bool parallel)
        {
            _corbelData = corbelData;
            _columnData = columnData;
            _rebarType = rebarType;
            // Without a bar type the diameter is 0, so no half-diameter is added to covers or
            // offsets.
            _barDiam = rebarType?.BarModelDiameter ?? 0;

            
            // Example: a cover of 0.1 and a bar diameter of 0.04 give 0.12 from the face to the
            // bar axis.
            _topCover = covers.Top + _barDiam/2;
            _botCover = covers.Bottom + _barDiam/2;
            _leftCover = covers.Left + _barDiam /2 ;
            _rightCover = covers.Right + _barDiam / 2;
            _barType = rebarConfig.RowPos;
            _count = rebarConfig.Count;
            _fOffset = rebarConfig.FOffset;
            _bOffset = rebarConfig.BOffset;
            _lOffset = rebarConfig.LOffset; 
            _rOffset = rebarConfig.ROffset;
            // StartOffset and EndOffset become the bottom and top clearances.
            _botOffset = rebarConfig.StartOffset;
            _topOffset = rebarConfig.EndOffset;
            _l1 = rebarConfig.L1;
            _l2 = rebarConfig.L2;

            // Corbel's Info
            _sectionType = _corbelData.SectionType;
            _normal = _corbelData.Normal;
            _facingDirect = _corbelData.FacingDirect;
            _handleDirect = _corbelData.HandleDirect;
            _height = _corbelData.Height;
            _heightShort = corbelData.HeightShort;
            _width = _corbelData.Width;
            _length = _corbelData.Length;
            _pos = _corbelData.CorbelPos;
            _parallel = parallel;
        }

        #endregion

        #region Methods

        #region Bars

        /// <summary>
        /// Get origin line.
        /// </summary>
        private List<Curve> GetOriginCurveByBarType()
        {
            // Corbel's info
            var face = _corbelData.GetFaceAtColumnCenterPoint();
            // Shapes start from the face centre at half width and half height, then move half the
            // corbel length back along _handleDirect to the corbel's first end.
            var baseMidPoint = _corbelData.GetFaceCenterPointByWidthHeightAtParam(.5);
            var height = Math.Round(face.Z, 5);

            var columnCurve = _columnData.GetLocationCurve();
            var startHeight = Math.Round(columnCurve.GetEndPoint(0).Z, 5);
            var length = columnCurve.Length;
            // Position of the corbel face along the column; e.g. a face at 3.0, a column start at
            // 0.0 and a length of 12.0 give 0.25, where the section is read.
            var param = (height - startHeight)/length;
            // The column dimension measured along _normal: its width when _normal matches the
            // column HandleDirect in either sense, otherwise its height.
            var columnCrossWidth = VectorUtils.IsVectorsEqualAnySide(_normal, _columnData.HandleDirect)
                ? _columnData.GetElementInstanceWidthAtParameter(param)
                : _columnData.GetElementInstanceHeightAtParameter(param);

            // Example: a corbel width of 0.4 and a column of 0.6 give 1.0, or 1.4 when parallel.
            _totalWidth = _parallel ? 2 * _width + columnCrossWidth : _width + columnCrossWidth;


            // Example: height 0.6, short height 0.3 and width 0.4 give atan(0.75) ≈ 36.87° with
            // cos ≈ 0.8, so a clearance of 0.05 square to the slope becomes 0.0625 vertically.
            var theta = Math.Atan((_height - _heightShort)/_width); // góc nghiêng của mặt vát
            double sideCover;
            double botCover;
            // botCover takes the cover of the face opposite the corbel position, e.g. the bottom
            // cover for a Top corbel, and limits how far a leg may run into the column.
            if (_pos == PositionName.Top)
            {
                sideCover = _topCover;
                botCover = _botCover;
                _ = _rightCover;
                _ = _leftCover;
            }
            else if (_pos == PositionName.Right)
            {
                sideCover = _rightCover;
                botCover = _leftCover;
                _ = _botCover;
                _ = _topCover;
            }
            else if (_pos == PositionName.Bottom)
            {
                sideCover = _botCover;
                botCover = _topCover;
                _ = _leftCover;
                _ = _rightCover;
            }
            else
            {
                sideCover = _leftCover;
                botCover = _rightCover;
                _ = _topCover;
                _ = _botCover;
            }

            // Points are chained as start, end, mid, end2, start2, end3; each neighbouring pair
            // where both points are set becomes one segment, and unused points stay null.
            XYZ start = null;
            XYZ end = null;
            XYZ mid = null;
            XYZ end2 = null;
            XYZ start2 = null;
            XYZ end3 = null;
            // Bar1 is a loop: a bottom leg from inside the column, a vertical leg at the corbel
            // front and a top leg back, anchored by _l2 or carried to the opposite corbel.
            if (_barType == RowPosition.Bar1)
            {
                // True when the top leg of length _l2 fits inside the column before the _bOffset
                // clearance from its far face.
                var cornbelWidthOffset = _l2 <= columnCrossWidth - _bOffset;
                XYZ start3 = null;
                XYZ end4 = null;
                start = PointUtils.OffsetPoint(baseMidPoint, _length / 2, _handleDirect.Negate());
                if (_sectionType.Equals(SectionShape.Rect))
                {
                    // Clamps _l1 so the bottom leg stops at the cover of the far column face; the
                    // field itself is changed.
                    if (_l1 > columnCrossWidth - botCover)
                    {
                        _l1 = columnCrossWidth - botCover;
                    }
                    // Drops to _botOffset plus half a bar above the bottom, then moves back
                    // through the corbel width and into the column by _l1.
                    start = PointUtils.OffsetPoint(start, _height/2 - _botOffset - _barDiam / 2, _facingDirect.Negate());
                    start = PointUtils.OffsetPoint(start, _width / 2 + _l1, _normal.Negate());

                    // The bottom leg stops _fOffset plus half a bar short of the front; e.g. width
                    // 0.4, _l1 0.5, _fOffset 0.05 and diameter 0.02 give 0.84.
                    end = PointUtils.OffsetPoint(start, _width + _l1 - _fOffset - _barDiam / 2, _normal);
                    // The vertical leg rises to the top clearance: the height less both clearances
                    // and one diameter.
                    mid = PointUtils.OffsetPoint(end, _height - _botOffset - _topOffset - _barDiam, _facingDirect);
                }
                else if (_sectionType.Equals(SectionShape.RectCutBot))
                {
                    // start3 is the front bottom corner, _heightShort below the top, and end4 the
                    // bottom corner at the column face; dir runs down the slope toward the column.
                    start3 = PointUtils.OffsetPoint(start, _heightShort - _height / 2, _facingDirect.Negate());
                    start3 = PointUtils.OffsetPoint(start3, _width / 2, _normal);
                    end4 = PointUtils.OffsetPoint(start, _height / 2, _facingDirect.Negate());
                    end4 = PointUtils.OffsetPoint(end4, _width / 2, _normal.Negate());
                    var dir = (end4 - start3).Normalize();

                    // The clamp is measured along dir, so the room in the column is divided by cos
                    // theta.
                    var dist2 = (columnCrossWidth - botCover) / Math.Cos(theta);
                    if (_l1 > dist2)
                    {
                        _l1 = dist2;
                    }

                    // Vertical shifts are divided by cos theta so the clearance square to the
                    // slope equals _botOffset plus half a bar.
                    start = PointUtils.OffsetPoint(end4, (_botOffset + _barDiam / 2) / Math.Cos(theta), _facingDirect);
                    start = PointUtils.OffsetPoint(start, _l1, dir);

                    // The sloped leg's front end is stepped in along the slope and lifted by the
                    // same slope-adjusted clearance.
                    end = PointUtils.OffsetPoint(start3, (_fOffset + _barDiam / 2) / Math.Cos(theta), dir);
                    end = PointUtils.OffsetPoint(end, (_botOffset + _barDiam/2) / Math.Cos(theta), _facingDirect);

                    // Top of the front vertical leg, at the top clearance and _fOffset plus half a
                    // bar back from the front.
                    mid = PointUtils.OffsetPoint(start3, _heightShort - _topOffset - _barDiam / 2, _facingDirect);
                    mid = PointUtils.OffsetPoint(mid, _fOffset + _barDiam/2, _normal.Negate());
                }
               
                // Parallel: the top runs across to the opposite corbel's front, goes down there,
                // and ends in a second bottom leg as long as the first.
                if (_parallel)
                {
                    end2 = PointUtils.OffsetPoint(mid, _totalWidth - 2 * _fOffset - _barDiam, _normal.Negate());
                    start2 = PointUtils.OffsetPoint(end, _totalWidth - 2 * _fOffset - _barDiam, _normal.Negate());

                    if (_sectionType.Equals(SectionShape.Rect))
                    {
                        end3 = PointUtils.OffsetPoint(start2, start.DistanceTo(end), _normal);
                    }
                    else if (_sectionType.Equals(SectionShape.RectCutBot))
                    {
                        // On a sloped bottom the second leg follows the direction from a point two
                        // corbel widths behind the front corner toward end4.
                        var end5 = PointUtils.OffsetPoint(start3, _width * 2, _normal.Negate());
                        var dir = (end4 - end5).Normalize();
                        end3 = PointUtils.OffsetPoint(start2, start.DistanceTo(end), dir);
                    }
                }
                else if (cornbelWidthOffset)
                {
                    // The top leg fits: it runs straight, _l2 past the column face.
                    end2 = PointUtils.OffsetPoint(mid, _width + _l2 - _fOffset - _barDiam/2, _normal.Negate());
                }
                else
                {
                    // Otherwise the top leg stops at _bOffset from the far face and the rest of
                    // _l2 turns down; e.g. _l2 0.8, column 0.6, _bOffset 0.05 and diameter 0.02
                    // leave a hook of 0.8 − 0.54 = 0.26.
                    end2 = PointUtils.OffsetPoint(mid, _totalWidth - _fOffset - _bOffset - _barDiam, _normal.Negate());
                    start2 = PointUtils.OffsetPoint(end2, _l2 - (columnCrossWidth - _bOffset - _barDiam / 2), _facingDirect.Negate());
                    // A hook shorter than half the standard bend diameter is dropped, leaving a
                    // straight top leg.
                    if (end2.DistanceTo(start2) < _rebarType.StandardBendDiameter / 2)
                    {
                        start2 = null;
                    }
                }
            }
            else if (_barType == RowPosition.Bar2)
            {
                // Bar2 is a top bar with an optional front leg of length _l1 hanging down,
                // anchored at the column side the same way as Bar1.
                var corbelWidthOffset = _l2 <= columnCrossWidth - _bOffset;
                // True when the front leg, the top clearance and half a bend diameter fit in the
                // front depth: _height for Rect, or _heightShort with a slope-adjusted clearance.
                var corbelHeightOffset =
                    _sectionType.Equals(SectionShape.Rect)
                        ? _height - _l1 - (_topOffset + _barDiam / 2) - _rebarType.StandardBendDiameter / 2 >= 0
                        : _heightShort - _l1 - (_topOffset + _barDiam / 2)/Math.Cos(theta) - _rebarType.StandardBendDiameter / 2 >= 0;
                start = PointUtils.OffsetPoint(baseMidPoint, _length/2, _handleDirect.Negate());

                // The half-diameter inset from the front applies only when the front leg exists.
                start = corbelHeightOffset
                    ? PointUtils.OffsetPoint(start, _width / 2 - _fOffset - _barDiam / 2, _normal)
                    : PointUtils.OffsetPoint(start, _width / 2 - _fOffset, _normal);

                if (corbelHeightOffset)
                {
                    // The front leg rises from _l1 below the top bar up to the top bar.
                    start = PointUtils.OffsetPoint(start, _height / 2 - _topOffset - _barDiam / 2 - _l1, _facingDirect);
                    end = PointUtils.OffsetPoint(start, _l1, _facingDirect);
                    if (_parallel)
                    {
                        mid = PointUtils.OffsetPoint(end, _totalWidth - 2 * _fOffset - _barDiam, _normal.Negate());
                        // Parallel: a matching front leg runs down at the opposite corbel.
                        end2 = PointUtils.OffsetPoint(mid, start.DistanceTo(end), _facingDirect.Negate());
                    }
                    else if (corbelWidthOffset)
                    {
                        mid = PointUtils.OffsetPoint(end, _width + _l2 - _fOffset - _barDiam/2, _normal.Negate());
                    }
                    else
                    {
                        mid = PointUtils.OffsetPoint(end, _totalWidth - _fOffset - _bOffset - _barDiam, _normal.Negate());
                        end2 = PointUtils.OffsetPoint(mid, _l2 - (columnCrossWidth - _bOffset - _barDiam / 2), _facingDirect.Negate());
                    }
                }
                else
                {
                    // No room for a front leg: a straight top bar, hooked at the far column face
                    // when _l2 needs it.
                    start = PointUtils.OffsetPoint(start, _height / 2 - _topOffset - _barDiam / 2, _facingDirect);
                    if (_parallel)
                    {
                        end = PointUtils.OffsetPoint(start, _totalWidth - 2 * _fOffset, _normal.Negate());
                    }
                    else if (corbelWidthOffset)
                    {
                        end = PointUtils.OffsetPoint(start, _width + _l2 - _fOffset, _normal.Negate());
                    }
                    else
                    {
                        end = PointUtils.OffsetPoint(start, _totalWidth - _fOffset - _bOffset - _barDiam / 2, _normal.Negate());
                        mid = PointUtils.OffsetPoint(end, _l2 - (columnCrossWidth - _bOffset - _barDiam / 2), _facingDirect.Negate());
                        // As for Bar1, a hook shorter than half the bend diameter is dropped.
                        if (end.DistanceTo(mid) < _rebarType.StandardBendDiameter / 2)
                        {
                            mid = null;
                        }
                    }
                }
            }
            else if (_barType == RowPosition.Bar3)
            {
                // Bar3 is a straight top bar, running into the opposite corbel when parallel, with
                // a downward hook when _l2 exceeds the room in the column; this hook is kept
                // however short.
                var corbelWidthOffset = _l2 <= columnCrossWidth - _bOffset;
                start = PointUtils.OffsetPoint(baseMidPoint, _length / 2, _handleDirect.Negate());
                start = PointUtils.OffsetPoint(start, _height / 2 - _topOffset - _barDiam / 2, _facingDirect);
                start = PointUtils.OffsetPoint(start, _width / 2 - _fOffset, _normal);
                if (_parallel)
                {
                    end = PointUtils.OffsetPoint(start, _totalWidth - 2 * _fOffset, _normal.Negate());
                }
                else if (corbelWidthOffset)
                {
                    end = PointUtils.OffsetPoint(start, _width + _l2 - _fOffset, _normal.Negate());
                }
                else
                {
                    end = PointUtils.OffsetPoint(start, _totalWidth - _fOffset - _bOffset - _barDiam / 2, _normal.Negate());
                    mid = PointUtils.OffsetPoint(end, _l2 - (columnCrossWidth - _bOffset - _barDiam / 2), _facingDirect.Negate());
                }
            }
            else if (_barType == RowPosition.Bar4)
            {
                // Bar4 is a bottom bar with an optional front vertical leg; on a sloped bottom the
                // bottom leg follows the slope.
                start = PointUtils.OffsetPoint(baseMidPoint, _length / 2, _handleDirect.Negate());
                if (_sectionType.Equals(SectionShape.Rect))
                {
                    if (_l1 > columnCrossWidth - botCover)
                    {
                        _l1 = columnCrossWidth - botCover;
                    }
                    // The front leg is kept only when it, both clearances and half a bend diameter
                    // fit in the height.
                    if (_height - _topOffset - (_botOffset + _barDiam / 2) - _rebarType.StandardBendDiameter / 2 >= 0)
                    {
                        start = PointUtils.OffsetPoint(start, _width / 2 - _fOffset - _barDiam / 2, _normal);
                        start = PointUtils.OffsetPoint(start, _height / 2 - _topOffset, _facingDirect);
                        end = PointUtils.OffsetPoint(start, _height - _topOffset - _botOffset - _barDiam / 2,
                            _facingDirect.Negate());
                        // The bottom leg runs to the opposite corbel's front when parallel,
                        // otherwise into the column by _l1.
                        mid = _parallel
                            ? PointUtils.OffsetPoint(end, _totalWidth - 2 * _fOffset - _barDiam, _normal.Negate())
                            : PointUtils.OffsetPoint(end, _width - _fOffset - _barDiam / 2 + _l1, _normal.Negate());
                        if (_parallel)
                        {
                            // Top of the second front leg at the opposite corbel; segment mid→end2
                            // becomes that leg.
                            end2 = PointUtils.OffsetPoint(start, _totalWidth - 2 * _fOffset - _barDiam, _normal.Negate());
                        }
                    }
                    else
                    {
                        // No room for the leg: a straight bottom bar at the bottom clearance.
                        start = PointUtils.OffsetPoint(start, _width / 2 - _fOffset, _normal);
                        start = PointUtils.OffsetPoint(start, _height / 2 - _botOffset - _barDiam / 2, _facingDirect.Negate());
                        end = _parallel
                            ? PointUtils.OffsetPoint(start, _totalWidth - 2 * _fOffset, _normal.Negate())
                            : PointUtils.OffsetPoint(start, _width - _fOffset - _barDiam / 2 + _l1, _normal.Negate());
                    }
                }
                else if (_sectionType.Equals(SectionShape.RectCutBot))
                {
                    // The same fit test as for Rect, against _heightShort, with the bottom
                    // clearance adjusted for the slope.
                    var botCoverOffset = _heightShort - _topOffset - (_botOffset + _barDiam / 2) / Math.Cos(theta) - _rebarType.StandardBendDiameter / 2 >= 0;

                    var start3 = PointUtils.OffsetPoint(start, _heightShort - _height / 2, _facingDirect.Negate());
                    start3 = PointUtils.OffsetPoint(start3, _width / 2, _normal);
                    var end4 = PointUtils.OffsetPoint(start, _height / 2, _facingDirect.Negate());
                    end4 = PointUtils.OffsetPoint(end4, _width / 2, _normal.Negate());
                    var dir = (end4 - start3).Normalize();

                    var dist2 = (columnCrossWidth - botCover) / Math.Cos(theta);
                    if (_l1 > dist2)
                    {
                        _l1 = dist2;
                    }

                    if (botCoverOffset)
                    {
                        // Corbel depth where the front leg stands, interpolated from _height at
                        // the column face to _heightShort at the front; e.g. 0.6, 0.3, width 0.4,
                        // _fOffset 0.05 and diameter 0.02 give 0.6 − 0.3·0.34/0.4 = 0.345.
                        var optimizeHeight = _height - ((_height - _heightShort) * (_width - _fOffset - _barDiam/2) / _width);
                        start = PointUtils.OffsetPoint(start, _width / 2 - _fOffset - _barDiam / 2, _normal);
                        start = PointUtils.OffsetPoint(start, _height / 2 - _topOffset, _facingDirect);
                        end = PointUtils.OffsetPoint(start, optimizeHeight - _topOffset - (_botOffset + _barDiam / 2) / Math.Cos(theta),
                            _facingDirect.Negate());
                        if (_parallel)
                        {
                            var end5 = PointUtils.OffsetPoint(start3, _width * 2, _normal.Negate());
                            var dir2 = (end4 - end5).Normalize();
                            // The sloped leg runs from the foot of the front leg to the column
                            // face, then _l1 further along dir.
                            mid = PointUtils.OffsetPoint(end, (_width - _fOffset - _barDiam / 2) / Math.Cos(theta) + _l1, dir);
                            // Top and foot of the second front leg at the opposite corbel; end3
                            // continues from the foot along dir2, as far as the first sloped leg.
                            end2 = PointUtils.OffsetPoint(start, _totalWidth - 2 * _fOffset - _barDiam, _normal.Negate());
                            start2 = PointUtils.OffsetPoint(end, _totalWidth - 2 * _fOffset -  _barDiam, _normal.Negate());
                            end3 = PointUtils.OffsetPoint(start2, end.DistanceTo(mid), dir2);
                        }
                        else
                        {
                            mid = PointUtils.OffsetPoint(end, (_width - _fOffset - _barDiam / 2) / Math.Cos(theta) + _l1, dir);
                        }
                    }
                    else
                    {
                        // No room for a front leg: the bar starts on the slope near the front
                        // corner and runs along dir.
                        start = PointUtils.OffsetPoint(start3, (_botOffset + _barDiam / 2)/Math.Cos(theta), _facingDirect);
                        start = PointUtils.OffsetPoint(start, _fOffset/Math.Cos(theta), dir);
                        if (_parallel)
                        {
                            var end5 = PointUtils.OffsetPoint(start3, _width * 2, _normal.Negate());
                            var dir2 = (end4 - end5).Normalize();
                            // Parallel: end→mid crosses between the corbels, and mid→end2 is the
                            // second sloped leg.
                            end = PointUtils.OffsetPoint(start, _width - (_fOffset + _barDiam / 2) / Math.Cos(theta) + _l1, dir);
                            mid = PointUtils.OffsetPoint(start, _totalWidth - 2 * _fOffset - _barDiam, _normal.Negate());
                            end2 = PointUtils.OffsetPoint(mid, start.DistanceTo(end), dir2);
                        }
                        else
                        {
                            end = PointUtils.OffsetPoint(start, _width - (_fOffset + _barDiam / 2) / Math.Cos(theta) + _l1, dir);
                        }
                    }
                }
            }
            else if (_barType == RowPosition.Bar5)
            {
                // Bar5 is a straight bar along the corbel length at the top front, running from
                // _lOffset to _rOffset; its parallel copy is made in GetMultiOriginCurves.
                start = PointUtils.OffsetPoint(baseMidPoint, _length / 2 - _lOffset, _handleDirect.Negate());
                start = PointUtils.OffsetPoint(start, _width / 2 - _fOffset - _barDiam / 2, _normal);
                start = PointUtils.OffsetPoint(start, _height / 2 - _topOffset - _barDiam/2, _facingDirect);
                end = PointUtils.OffsetPoint(start, _length - _lOffset - _rOffset, _handleDirect);
            }
            else if (_barType == RowPosition.Bar6)
            {
                // Bar6 is a rectangle in the vertical plane along the corbel length, starting at
                // the face point; on a sloped bottom the bottom clearance is divided by cos theta.
                var distAdj = _sectionType.Equals(SectionShape.RectCutBot) ? (_botOffset + _barDiam / 2) / Math.Cos(theta) : _botOffset + _barDiam / 2;
                // The first corner sits below the top by the top clearance and in from the end by
                // _rOffset; the rectangle then goes down, along the length and back up.
                start = PointUtils.OffsetPoint(face, _height / 2 - _topOffset - _barDiam / 2, _facingDirect);
                start = PointUtils.OffsetPoint(start, _length / 2 - _rOffset - _barDiam / 2, _handleDirect);
                end = PointUtils.OffsetPoint(start, _height - _topOffset - distAdj - _barDiam / 2, _facingDirect.Negate());
                mid = PointUtils.OffsetPoint(end, _length - _lOffset - _rOffset - _barDiam, _handleDirect.Negate());
                end2 = PointUtils.OffsetPoint(start, _length - _lOffset - _rOffset - _barDiam, _handleDirect.Negate());
            }
            else if (_barType == RowPosition.Bar7 || _barType == RowPosition.Bar8)
            {
                // Bar7/Bar8 form a flat ring at the corbel bottom, reaching back to _bOffset from
                // the far column face, or from the opposite corbel's front when parallel; e.g. 0.2
                // + 0.6 − 0.05 − 0.01 = 0.74 behind the corbel centre.
                var yOffset = _parallel ? 1.5 * _width + columnCrossWidth - _bOffset - _barDiam / 2 : _width / 2 + columnCrossWidth - _bOffset - _barDiam / 2;

                start = PointUtils.OffsetPoint(baseMidPoint, _height / 2, _facingDirect.Negate());
                start = PointUtils.OffsetPoint(start, _length / 2 - _lOffset - _barDiam / 2, _handleDirect.Negate());
                start = PointUtils.OffsetPoint(start, yOffset, _normal.Negate());
                end = PointUtils.OffsetPoint(start, _length - _lOffset - _rOffset - _barDiam, _handleDirect);
                // Ring width: the total width less both clearances and one diameter.
                mid = PointUtils.OffsetPoint(end, _totalWidth - _fOffset - _bOffset - _barDiam, _normal);
                end2 = PointUtils.OffsetPoint(start, _totalWidth - _fOffset - _bOffset - _barDiam, _normal);
            }
            // If Line.CreateBound or any later step throws, for example on two coincident points,
            // the segments added so far are returned.
            var originCurve = new List<Curve>();
            try
            {
                Curve curve1 = start != null && end != null ? Line.CreateBound(start, end) : null;
                Curve curve2 = end != null && mid != null ? Line.CreateBound(end, mid) : null;
                Curve curve3 = mid != null && end2 != null ? Line.CreateBound(mid, end2) : null;
                Curve curve4 = end2 != null && start2 != null ? Line.CreateBound(end2, start2) : null;
                Curve curve5 = start2 != null && end3 != null ? Line.CreateBound(start2, end3) : null;

                if (curve1 != null)
                {
                    originCurve.Add(curve1);
                }
                if (curve2 != null)
                {
                    originCurve.Add(curve2);
                }
                if (curve3 != null)
                {
                    originCurve.Add(curve3);
                }
                if (curve4 != null)
                {
                    originCurve.Add(curve4);
                }
                if (curve5 != null)
                {
                    originCurve.Add(curve5);
                }
                // Bar6 and Bar7 close with a fourth segment from end2 back to start, and the first
                // and closing segments are each lengthened by half a bar diameter.
                if (_barType == RowPosition.Bar7 || _barType == RowPosition.Bar6)
                {
                    curve4 = Line.CreateBound(end2, start);
                    originCurve[0] = CurveUtils.LenthenCurve(originCurve[0], _barDiam / 2, 0);
                    curve4 = CurveUtils.LenthenCurve(curve4, 0, _barDiam / 2);
                    originCurve.Add(curve4);
                }
                else if (_barType == RowPosition.Bar8)
                {
                    curve4 = Line.CreateBound(end2, start);
                    curve5 = Line.CreateBound(start, end);
                    originCurve[0] = CurveUtils.LenthenCurve(originCurve[0], _barDiam / 2, 0);
                    curve5 = CurveUtils.LenthenCurve(curve5, 0, _barDiam / 2);
                    originCurve.Add(curve4);
                    originCurve.Add(curve5);
                }
            }
            catch (Exception)
            {
                return originCurve;
            }

            return originCurve;
        }

        /// <summary>
        /// Turns the traced bar into copies and returns them as groups of bars, each bar being a
        /// list of segments; it calls GetOriginCurveByBarType first, which sets _totalWidth before
        /// anything reads it.
        /// </summary>
        private List<List<List<Curve>>> GetMultiOriginCurves()
        {
            var originCurve = GetOriginCurveByBarType();
            var multiOriginCurves = new List<List<Curve>>();
            var groupedMultiOriginCurves = new List<List<List<Curve>>>();
            if (_barType == RowPosition.Bar1 ||
                _barType == RowPosition.Bar2 ||
                _barType == RowPosition.Bar3 ||
                _barType == RowPosition.Bar4)
            {
                //TH1: Bar 4
                if (_barType == RowPosition.Bar4 && _sectionType == SectionShape.RectCutBot && _parallel)
                {
                    // Uses segments 0,1 and 3,4, which are the two cut-bracket halves, and skips
                    // the crossing segment 2. When only three segments were built, the halves are
                    // segments 0 and 2 and the crossing segment 1 is skipped.
                    var fullShape = originCurve.Count >= 5;
                    var originCurves1 = fullShape
                        ? new List<Curve> { originCurve[0], originCurve[1] }
                        : new List<Curve> { originCurve[0] };

                    var originCurves2 = fullShape
                        ? new List<Curve> { originCurve[3], originCurve[4] }
                        : new List<Curve> { originCurve[2] };

                    // Each half is stepped along the length separately, giving one group per
                    // corbel.
                    var offsetOrigin1 = GetOffsetCurves(originCurves1);
                    var offsetOrigin2 = GetOffsetCurves(originCurves2);
                    groupedMultiOriginCurves.Add(offsetOrigin1);
                    groupedMultiOriginCurves.Add(offsetOrigin2);
                    return groupedMultiOriginCurves;
                }
                // The first copy sits _lOffset from the first end, and the rest are spaced evenly
                // to _rOffset from the other end; e.g. length 1.0, offsets 0.1, count 5 give
                // spacing 0.2 and bars at 0.1, 0.3, 0.5, 0.7, 0.9.
                var offsetCurve = CurveShapeGenerator.GetCurvesOffsetByDirection(originCurve, _lOffset, _handleDirect);
                var totalLengthAfter = _length - _lOffset - _rOffset;
                //offset
                var distXAfter = _count > 1
                    ? totalLengthAfter/(_count - 1)
                    : totalLengthAfter;
               
                // End offsets longer than the corbel give no bars at all.
                if (totalLengthAfter < 0)
                {
                    return groupedMultiOriginCurves;
                }
                //add to list
                multiOriginCurves.Add(offsetCurve);


                // A count of 0 or 1 still keeps the one copy added above.
                for (int j = 1; j < _count; j++)
                {
                    offsetCurve = CurveShapeGenerator.GetCurvesOffsetByDirection(offsetCurve, distXAfter, _handleDirect);
                    multiOriginCurves.Add(offsetCurve);
                }

                groupedMultiOriginCurves.Add(multiOriginCurves);
            }
            else
            {
                if (_barType == RowPosition.Bar5)
                {
                    multiOriginCurves.Add(originCurve);
                    if (_parallel)
                    {
                        // Bar5 parallel: a second bar at the opposite corbel's front, shifted by
                        // the same distance Bar1 uses for its top leg.
                        var offsetCurve = CurveShapeGenerator.GetCurvesOffsetByDirection(originCurve,
                            _totalWidth - 2*_fOffset - _barDiam, _normal.Negate());
                        multiOriginCurves.Add(offsetCurve);
                    }
                    groupedMultiOriginCurves.Add(multiOriginCurves);
                }
                else if (_barType == RowPosition.Bar6)
                {
                    // Bar6 copies start _bOffset along _normal from the face point and spread to
                    // _fOffset from the front; e.g. width 0.4, _fOffset 0.05, _bOffset 0.1 and
                    // count 3 give spacing 0.125.
                    var offsetCurve = CurveShapeGenerator.GetCurvesOffsetByDirection(originCurve, _bOffset, _normal);
                    // Offset Y
                    var totalWidthAfter = _width - _fOffset - _bOffset;
                    // A negative span produces no Bar6 bars.
                    var pass = totalWidthAfter >= 0;
                    var distYAfter = _count > 1 ? totalWidthAfter / (_count - 1) : totalWidthAfter;
                    if (pass)
                    {
                        if (totalWidthAfter < distYAfter)
                        {
                            _count = 1;
                        }
                        // On a sloped bottom, each copy is built from the origin at its own
                        // distance, then AdjustCurvesByCorbelHeight raises its bottom; that method
                        // indexes by j, so copies must be added in order.
                        if (_sectionType.Equals(SectionShape.RectCutBot))
                        {
                            if (_count == 1)
                            {
                                // Linear offset Bar 6
                                multiOriginCurves.Add(offsetCurve);

                                AdjustCurvesByCorbelHeight(multiOriginCurves, _bOffset, 0);
                            }
                            else
                            {
                                for (int j = 0; j < _count; j++)
                                {
                                    var dist = distYAfter*j + _bOffset;
                                    // Offset Y
                                    offsetCurve = CurveShapeGenerator.GetCurvesOffsetByDirection(originCurve, dist,
                                        _normal);
                                    multiOriginCurves.Add(offsetCurve);
                                    AdjustCurvesByCorbelHeight(multiOriginCurves, dist, j);
                                }
                            }
                        }
                        else
                        {
                            // Rectangular section: equal steps, each taken from the previous copy.
                            multiOriginCurves.Add(offsetCurve);
                            for (int j = 1; j < _count; j++)
                            {
                                // Offset Y   
                                offsetCurve = CurveShapeGenerator.GetCurvesOffsetByDirection(offsetCurve, distYAfter,
                                    _normal);

                                multiOriginCurves.Add(offsetCurve);
                            }
                        }
                        groupedMultiOriginCurves.Add(multiOriginCurves);
                        // Parallel: each copy, last to first, is shifted back along _normal into
                        // the opposite corbel; e.g. _totalWidth 1.2, _fOffset 0.05 and spacing 0.1
                        // give shifts of 1.1, 0.9 and 0.7.
                        if (_parallel)
                        {
                            var offsetMulti = new List<List<Curve>>();
                            for (int j = multiOriginCurves.Count - 1; j >= 0; j--)
                            {
                                var counter = multiOriginCurves.Count - 1 - j;
                                var dist = _totalWidth - 2 * (_fOffset + counter * distYAfter);
                                var curves = CurveShapeGenerator.GetCurvesOffsetByDirection(multiOriginCurves[j], dist, _normal.Negate());
                                offsetMulti.Add(curves);
                            }
                            groupedMultiOriginCurves.Add(offsetMulti);
                        }
                    }
                }
                else if (_barType == RowPosition.Bar7 || _barType == RowPosition.Bar8)
                {
                    // Bar7/Bar8 copies stack from _botOffset above the bottom to _topOffset below
                    // the top, spaced by (height − both offsets)/(count − 1).
                    var offsetCurve = CurveShapeGenerator.GetCurvesOffsetByDirection(originCurve, _botOffset, _facingDirect);

                    // Offset X
                    var totalLengthAfter = _height - _botOffset - _topOffset;
                    if (totalLengthAfter >= 0)
                    {

                        var distXAfter = _count > 1
                            ? totalLengthAfter/(_count - 1)
                            : totalLengthAfter;

                        if (totalLengthAfter < distXAfter)
                        {
                            _count = 1;
                        }

                        // On a sloped bottom, each ring is built at its own height, then
                        // AdjustCurvesByCorbelWidth narrows it to the corbel width there.
                        if (_sectionType.Equals(SectionShape.RectCutBot))
                        {
                            if (_count == 1)
                            {
                                multiOriginCurves.Add(offsetCurve);
                                AdjustCurvesByCorbelWidth(multiOriginCurves, originCurve, 0);
                            }
                            else
                            {
                                for (int j = 0; j < _count; j++)
                                {
                                    var dist = distXAfter * j + _botOffset;
                                    offsetCurve = CurveShapeGenerator.GetCurvesOffsetByDirection(originCurve, dist,
                                        _facingDirect);
                                    multiOriginCurves.Add(offsetCurve);
                                    AdjustCurvesByCorbelWidth(multiOriginCurves, originCurve, j);
                                }
                            }
                        }
                        else
                        {
                            // Rectangular section: equal vertical steps, each taken from the
                            // previous copy.
                            multiOriginCurves.Add(offsetCurve);
                            for (int j = 1; j < _count; j++)
                            {
                                offsetCurve = CurveShapeGenerator.GetCurvesOffsetByDirection(offsetCurve, distXAfter,
                                    _facingDirect);
                                multiOriginCurves.Add(offsetCurve);
                            }
                        }
                        groupedMultiOriginCurves.Add(multiOriginCurves);
                    }
                }
            }
            return groupedMultiOriginCurves;
        }

        /// <summary>
        /// Builds the grouped copies, then regroups them by length and then by distance with
        /// CurveShapeGenerator. Parallel Bar6 uses the general length grouping; every other case
        /// uses the column variant, which is told whether the shape is a Bar7/Bar8 ring.
        /// </summary>
        public List<List<List<Curve>>> GetMultipleCurvesGrouped()
        {
            var multipleCurves = GetMultiOriginCurves();
            var isDoubleBranchShape = _barType == RowPosition.Bar7 || _barType == RowPosition.Bar8;
            if (_barType == RowPosition.Bar6 && _parallel)
            {
                return CurveShapeGenerator
                    .GetCurvesGroupByDistance(CurveShapeGenerator
                        .GetCurvesGroupByLength(multipleCurves), 0);
            }

            return CurveShapeGenerator
                .GetCurvesGroupByDistance(CurveShapeGenerator
                    .GetColumnCurvesGroupByLength(multipleCurves, isDoubleBranchShape), 0);
        }

        /// <summary>
        /// Narrows ring copy i to the corbel width at its height. The parameter is the copy's rise
        /// over _height; e.g. 0.15 above the origin with a height of 0.6 gives 0.25. The drop from
        /// _totalWidth is then removed from the ring.
        /// </summary>
        private void AdjustCurvesByCorbelWidth(List<List<Curve>> multiOriginCurves, List<Curve> originCurves, int i)
        {
            // Corbel's info
            var startOrigin = originCurves[0].GetEndPoint(0).Z;
            var startHeight = multiOriginCurves[i][0].GetEndPoint(0).Z;
            var param = (startHeight - startOrigin)/_height;
            var corbelEndWidth = _corbelData.GetCorbelInstanceWidthAtParameter(param);

            // Column's info
            var columnCurve = _columnData.GetLocationCurve();
            var columnHeightStart = columnCurve.GetEndPoint(0).Z;
            var columnLength = columnCurve.Length;
            var param1 = (startHeight - columnHeightStart)/columnLength;
            var columnCrossWidth = VectorUtils.IsVectorsEqualAnySide(_normal, _columnData.HandleDirect)
                ? _columnData.GetElementInstanceWidthAtParameter(param1)
                : _columnData.GetElementInstanceHeightAtParameter(param1);

            var totalWidth = _parallel ? 2 * corbelEndWidth + columnCrossWidth : corbelEndWidth + columnCrossWidth;
            var totalWidthOffset = _totalWidth - totalWidth;
            // A difference that rounds to zero at 4 decimals leaves the copy unchanged.
            var cornbelWidthAdj = Math.Round(totalWidthOffset, 4) == 0;

            if (cornbelWidthAdj)
            {
                return;
            }

            if (_sectionType.Equals(SectionShape.RectCutBot))
            {
                if (_barType == RowPosition.Bar7 || _barType == RowPosition.Bar8)
                {
                    var theta = Math.Atan((_height - _heightShort) / _width); // góc nghiêng của mặt vát
                    // On a sloped bottom, (_fOffset + half a bar)·(1/sin θ − 1) per corbel is
                    // added; e.g. sin θ 0.6 and 0.06 give 0.04.
                    var extendedLength = (_fOffset + _barDiam / 2) * ((1 / Math.Sin(theta)) - 1);
                    totalWidthOffset = _parallel ? totalWidthOffset + 2 * extendedLength : totalWidthOffset + extendedLength;
                }
            }
            // Segments run start→end, end→mid, mid→end2, end2→start: segment 2 is this corbel's
            // front, segment 0 the far side, and 1 and 3 join them.
            if(_barType == RowPosition.Bar7)
            {
                // Parallel: both fronts move inward by half the reduction, and both joining sides
                // lose half of it at each end.
                if (_parallel)
                {
                    multiOriginCurves[i][0] = CurveShapeGenerator.OffsetCurveByDirection
                        (multiOriginCurves[i][0], _normal, totalWidthOffset / 2);

                    multiOriginCurves[i][2] = CurveShapeGenerator.OffsetCurveByDirection
                        (multiOriginCurves[i][2], _normal.Negate(), totalWidthOffset / 2);

                    multiOriginCurves[i][1] = CurveUtils.LenthenCurve(multiOriginCurves[i][1], -totalWidthOffset / 2, -totalWidthOffset / 2);
                    multiOriginCurves[i][3] = CurveUtils.LenthenCurve(multiOriginCurves[i][3], -totalWidthOffset / 2,  -totalWidthOffset / 2);
                }
                else
                {
                    // Single corbel: only the front moves back, and the joining sides are
                    // shortened where they meet it.
                    multiOriginCurves[i][2] = CurveShapeGenerator.OffsetCurveByDirection
                        (multiOriginCurves[i][2], _normal.Negate(), totalWidthOffset);
                    multiOriginCurves[i][1] = CurveUtils.LenthenCurve(multiOriginCurves[i][1], 0, -totalWidthOffset);
                    multiOriginCurves[i][3] = CurveUtils.LenthenCurve(multiOriginCurves[i][3], -totalWidthOffset, 0);
                }
            }
            else if(_barType == RowPosition.Bar8)
            {
                // Bar8 also moves its fifth segment, which lies on the same far side as segment 0.
                if (_parallel)
                {
                    multiOriginCurves[i][0] = CurveShapeGenerator.OffsetCurveByDirection
                        (multiOriginCurves[i][0], _normal, totalWidthOffset / 2);

                    multiOriginCurves[i][2] = CurveShapeGenerator.OffsetCurveByDirection
                        (multiOriginCurves[i][2], _normal.Negate(), totalWidthOffset / 2);

                    multiOriginCurves[i][4] = CurveShapeGenerator.OffsetCurveByDirection
                        (multiOriginCurves[i][4], _normal, totalWidthOffset / 2);

                    multiOriginCurves[i][1] = CurveUtils.LenthenCurve(multiOriginCurves[i][1], -totalWidthOffset / 2, -totalWidthOffset / 2);
                    multiOriginCurves[i][3] = CurveUtils.LenthenCurve(multiOriginCurves[i][3], -totalWidthOffset / 2, -totalWidthOffset / 2);
                }
                else
                {
                    // Single corbel: the fifth segment stays in place, as segment 0 does.
                    multiOriginCurves[i][2] = CurveShapeGenerator.OffsetCurveByDirection
                        (multiOriginCurves[i][2], _normal.Negate(), totalWidthOffset);
                    multiOriginCurves[i][1] = CurveUtils.LenthenCurve(multiOriginCurves[i][1], 0, -totalWidthOffset);
                    multiOriginCurves[i][3] = CurveUtils.LenthenCurve(multiOriginCurves[i][3], -totalWidthOffset, 0);
                }
            }
        }

        /// <summary>
        /// Raises Bar6 copy i's bottom to the slope at offsetDist, where the depth falls from
        /// _height at 0 to _heightShort at _width; e.g. 0.6, 0.3, width 0.4 and offset 0.1 give a
        /// rise of 0.075.
        /// </summary>
        private void AdjustCurvesByCorbelHeight(List<List<Curve>> multiOriginCurves, double offsetDist, int i)
        {
            var param = offsetDist/_width;
            var cornbelHeight = _height - (_height - _heightShort)*param;
            var totalHeightOffset = _height - cornbelHeight;
            var cornbelHeightAdj = Math.Round(totalHeightOffset, 4) == 0;

            if (cornbelHeightAdj)
            {
                return;
            }
            // Segment 1, the bottom, moves up, and the two verticals, segments 0 and 2, are
            // shortened at the ends that meet it.
            multiOriginCurves[i][1] = CurveShapeGenerator.OffsetCurveByDirection(multiOriginCurves[i][1],
                    _facingDirect, totalHeightOffset);
            multiOriginCurves[i][0] = CurveUtils.LenthenCurve(multiOriginCurves[i][0], 0, -totalHeightOffset);
            multiOriginCurves[i][2] = CurveUtils.LenthenCurve(multiOriginCurves[i][2], -totalHeightOffset, 0);
        }

        /// <summary>
        /// Steps one half of a split Bar4 along the corbel length the same way Bar1–Bar4 are
        /// stepped; returns an empty list when the end offsets exceed the length.
        /// </summary>
        private List<List<Curve>> GetOffsetCurves(List<Curve> originCurves)
        {
            var multiOriginCurves = new List<List<Curve>>();

            // Offset X
            var offsetCurve = CurveShapeGenerator.GetCurvesOffsetByDirection(originCurves, _lOffset, _handleDirect);

            var totalLengthAfter = _length - _lOffset - _rOffset;

            //offset
            var distXAfter = _count > 1
                ? totalLengthAfter / (_count - 1)
                : totalLengthAfter;

            if (totalLengthAfter < 0)
            {
                return multiOriginCurves;
            }
            //add element curve
            multiOriginCurves.Add(offsetCurve);

            //add curves
            for (int j = 1; j < _count; j++)
            {

                offsetCurve = CurveShapeGenerator.GetCurvesOffsetByDirection(offsetCurve, distXAfter, _handleDirect);
                multiOriginCurves.Add(offsetCurve);
            }

            return multiOriginCurves;
        }

        #endregion

        #endregion
    }
}
