// Stand-in for Revit's API: walls (straight, on a level, as high as their height) and wall sweeps.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public partial class Wall : HostObject
    {
        private Line _line;
        private double _height;
        private double _baseOffset;
        private bool _flipped;

        internal Wall(ElementId wallTypeId, Line line, ElementId levelId, double height, double baseOffset, bool flipped)
        {
            SetTypeIdInternal(wallTypeId);
            BuiltInCategoryOfElement = BuiltInCategory.OST_Walls;
            LevelId = levelId ?? ElementId.InvalidElementId;
            _line = line;
            _height = height;
            _baseOffset = baseOffset;
            _flipped = flipped;
            DefineParameter(BuiltInParameter.CLEAR_COVER_EXTERIOR, StorageType.ElementId, ElementId.InvalidElementId);
            DefineParameter(BuiltInParameter.CLEAR_COVER_INTERIOR, StorageType.ElementId, ElementId.InvalidElementId);
            DefineParameter(BuiltInParameter.CLEAR_COVER_OTHER, StorageType.ElementId, ElementId.InvalidElementId);
        }

        /// <summary>
        /// A straight wall along the curve, standing on the level (at the level's elevation plus the offset). Its
        /// location line is its centre line; the stand-in makes only straight walls.
        /// </summary>
        public static Wall Create(Document document, Curve curve, ElementId wallTypeId, ElementId levelId, double height,
            double offset, bool flip, bool structural)
        {
            if (document == null) throw new ArgumentNullException(nameof(document));
            if (!(curve is Line line) || !curve.IsBound)
                throw new ArgumentException("The stand-in makes walls along bound lines only.", nameof(curve));
            if (!(document.GetElement(wallTypeId) is WallType))
                throw new ArgumentException("The id is not the id of a wall type.", nameof(wallTypeId));
            if (height <= 0) throw new ArgumentOutOfRangeException(nameof(height));
            return document.AddElement(new Wall(wallTypeId, line, levelId, height, offset, flip));
        }

        public WallType WallType => Document?.GetElement(GetTypeId()) as WallType;

        public double Width => WallType?.Width ?? 0.0;

        public bool Flipped => _flipped;

        /// <summary>The direction the exterior face looks to: left of the location line, or right when flipped.</summary>
        public XYZ Orientation
        {
            get
            {
                var left = XYZ.BasisZ.CrossProduct(_line.Direction).Normalize();
                return _flipped ? left.Negate() : left;
            }
        }

        internal override Location GetLocation() => new LocationCurve(this, _line);

        internal override bool SetLocationCurve(Curve curve)
        {
            if (!(curve is Line line) || !line.IsBound) return false;
            _line = line;
            return true;
        }

        internal override bool CanHostRebar => true;

        internal override IEnumerable<ElementId> GetOwnerIds()
        {
            yield return GetTypeId();
        }

        internal override GeometryElement BuildGeometry(Options options)
        {
            var width = Width;
            var solid = width > 0 ? CreateSlab(width / 2, -width / 2) : null;
            return new GeometryElement(solid == null ? new List<GeometryObject>() : new List<GeometryObject> { solid });
        }

        /// <summary>
        /// Stand-in: the wall's body between two offsets from its location line along its orientation, over its
        /// whole height.
        /// </summary>
        internal Solid CreateSlab(double fromOffset, double toOffset)
        {
            if (Math.Abs(fromOffset - toOffset) < 1.0e-9 || _height <= 0) return null;
            var level = Document?.GetElement(LevelId) as Level;
            var baseZ = (level?.Elevation ?? _line.GetEndPoint(0).Z) + _baseOffset;
            var start = new XYZ(_line.GetEndPoint(0).X, _line.GetEndPoint(0).Y, baseZ);
            var end = new XYZ(_line.GetEndPoint(1).X, _line.GetEndPoint(1).Y, baseZ);
            var orientation = Orientation;
            var corners = new[]
            {
                start + orientation * fromOffset, end + orientation * fromOffset,
                end + orientation * toOffset, start + orientation * toOffset
            };
            var curves = new List<Curve>();
            for (int i = 0; i < corners.Length; i++)
                curves.Add(Line.CreateBound(corners[i], corners[(i + 1) % corners.Length]));
            return GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop> { CurveLoop.Create(curves) }, XYZ.BasisZ, _height);
        }
    }

    public partial class WallSweep : Element
    {
        private List<ElementId> _hostIds;

        internal WallSweep(IEnumerable<ElementId> hostIds)
        {
            _hostIds = new List<ElementId>(hostIds);
            BuiltInCategoryOfElement = BuiltInCategory.OST_Cornices;
        }

        public IList<ElementId> GetHostIds() => new List<ElementId>(_hostIds);
    }
}
