// Stand-in for Revit's API: families, their types (symbols) and their placed instances.
// The stand-in's family symbol keeps its section as a profile (a closed CurveLoop in the symbol's own XY plane);
// an instance's geometry is that profile extruded over the instance's length and placed by the instance transform:
// it stands on its base point and rises along Z to its top.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public partial class ElementType
    {
        /// <summary>A picture of the type (blank for types the stand-in cannot draw).</summary>
        public virtual Bitmap GetPreviewImage(Size size)
        {
            var bitmap = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height));
            using (var graphics = Graphics.FromImage(bitmap)) graphics.Clear(Color.White);
            return bitmap;
        }
    }

    public partial class Family : Element
    {
        private BuiltInCategory _familyCategory;

        internal Family(string name, BuiltInCategory familyCategory, StructuralMaterialType materialType)
        {
            Name = name;
            _familyCategory = familyCategory;
            DefineParameter(BuiltInParameter.FAMILY_STRUCT_MATERIAL_TYPE, StorageType.Integer, (int)materialType);
            DefineParameter(BuiltInParameter.FAMILY_CAN_HOST_REBAR, StorageType.Integer,
                materialType == StructuralMaterialType.Concrete || materialType == StructuralMaterialType.PrecastConcrete ? 1 : 0);
            if (familyCategory == BuiltInCategory.OST_StructuralFraming)
                DefineParameter(BuiltInParameter.STRUCTURAL_FRAMING_CUT_BEHAVIOR_PARAM, StorageType.Integer, 0);
        }

        internal BuiltInCategory FamilyBuiltInCategory => _familyCategory;

        public StructuralMaterialType StructuralMaterialType =>
            (StructuralMaterialType)(get_Parameter(BuiltInParameter.FAMILY_STRUCT_MATERIAL_TYPE)?.AsInteger() ?? 0);

        public bool IsEditable => true;
    }

    public partial class FamilySymbol : ElementType
    {
        private ElementId _familyId;
        private CurveLoop _profile;

        internal FamilySymbol(Family family, string name, CurveLoop profile)
        {
            _familyId = family.Id;
            Name = name;
            _profile = profile;
            BuiltInCategoryOfElement = family.FamilyBuiltInCategory;
            DefineParameter(BuiltInParameter.SYMBOL_NAME_PARAM, StorageType.String, name, true);
        }

        public Family Family => Document?.GetElement(_familyId) as Family;

        public override string FamilyName => Family?.Name ?? string.Empty;

        /// <summary>Stand-in: the type's section, a closed loop in its own XY plane (null for a type without geometry).</summary>
        internal CurveLoop Profile
        {
            get => _profile;
            set => _profile = value;
        }

        public void Activate()
        {
            Document?.EnsureModifiable();
        }

        internal override IEnumerable<ElementId> GetOwnerIds()
        {
            yield return _familyId;
        }

        /// <summary>The section drawn in black on white, scaled to fit.</summary>
        public override Bitmap GetPreviewImage(Size size)
        {
            var bitmap = base.GetPreviewImage(size);
            if (_profile == null) return bitmap;
            var points = _profile.SelectMany(c => c.Tessellate()).ToList();
            if (points.Count < 2) return bitmap;
            double minX = points.Min(p => p.X), maxX = points.Max(p => p.X), minY = points.Min(p => p.Y), maxY = points.Max(p => p.Y);
            var scale = 0.8 * Math.Min(size.Width / Math.Max(maxX - minX, 1e-9), size.Height / Math.Max(maxY - minY, 1e-9));
            var drawn = points.Select(p => new PointF(
                (float)(size.Width / 2.0 + (p.X - (minX + maxX) / 2) * scale),
                (float)(size.Height / 2.0 - (p.Y - (minY + maxY) / 2) * scale))).ToArray();
            using (var graphics = Graphics.FromImage(bitmap))
            using (var pen = new Pen(Color.Black, 1))
                graphics.DrawPolygon(pen, drawn);
            return bitmap;
        }
    }

    public partial class FamilyInstance : Element
    {
        private StructuralType _structuralType;
        private ElementId _hostId = ElementId.InvalidElementId;
        private XYZ _origin;
        private XYZ _handOrientation;
        private XYZ _facingOrientation;
        private Location _location;

        /// <summary>Stand-in: a column standing on the base point (its height comes from its level parameters).</summary>
        internal FamilyInstance(FamilySymbol symbol, XYZ basePoint, XYZ handOrientation, StructuralType structuralType)
        {
            SetTypeIdInternal(symbol.Id);
            BuiltInCategoryOfElement = symbol.Family.FamilyBuiltInCategory;
            _structuralType = structuralType;
            _origin = basePoint;
            _handOrientation = handOrientation.Normalize();
            _facingOrientation = XYZ.BasisZ.CrossProduct(_handOrientation).Normalize();
            _location = new LocationPoint(this);
        }

        public FamilySymbol Symbol => Document?.GetElement(GetTypeId()) as FamilySymbol;

        public StructuralType StructuralType => _structuralType;

        public StructuralMaterialType StructuralMaterialType => Symbol?.Family?.StructuralMaterialType ?? StructuralMaterialType.Undefined;

        public Element Host => _hostId == ElementId.InvalidElementId ? null : Document?.GetElement(_hostId);

        internal ElementId HostId
        {
            get => _hostId;
            set => _hostId = value ?? ElementId.InvalidElementId;
        }

        public XYZ HandOrientation => _handOrientation;
        public XYZ FacingOrientation => _facingOrientation;
        public bool HandFlipped => false;
        public bool FacingFlipped => false;
        public bool Mirrored => false;

        /// <summary>Where the instance stands: its base point.</summary>
        internal XYZ Origin => _origin;

        /// <summary>The instance's own axes: X along the hand orientation, Y along the facing, from its origin.</summary>
        public Transform GetTransform()
        {
            var transform = Transform.Identity;
            transform.Origin = _origin;
            transform.BasisX = _handOrientation;
            transform.BasisY = _facingOrientation;
            transform.BasisZ = _handOrientation.CrossProduct(_facingOrientation);
            return transform;
        }

        /// <summary>The length of the extrusion: the instance's height.</summary>
        internal double ExtrusionLength => get_Parameter(BuiltInParameter.INSTANCE_LENGTH_PARAM)?.AsDouble() ?? 0.0;

        internal override Location GetLocation() => _location;

        internal override IEnumerable<ElementId> GetOwnerIds()
        {
            yield return GetTypeId();
            if (_hostId != ElementId.InvalidElementId) yield return _hostId;
        }

        /// <summary>Keeps the column's length and base point in step with its level and offset parameters.</summary>
        internal override void OnParameterChanged(string key)
        {
            var baseLevel = Document?.GetElement(get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM)?.AsElementId() ?? ElementId.InvalidElementId) as Level;
            var topLevel = Document?.GetElement(get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM)?.AsElementId() ?? ElementId.InvalidElementId) as Level;
            if (baseLevel == null || topLevel == null) return;
            var bottom = baseLevel.Elevation + (get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM)?.AsDouble() ?? 0.0);
            var top = topLevel.Elevation + (get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM)?.AsDouble() ?? 0.0);
            _origin = new XYZ(_origin.X, _origin.Y, bottom);
            SetParameterValueInternal(BuiltInParameter.INSTANCE_LENGTH_PARAM, top - bottom);
        }

        internal void MoveTo(XYZ origin) => _origin = origin;

        internal void Rotate(Transform rotation)
        {
            _origin = rotation.OfPoint(_origin);
            _handOrientation = rotation.OfVector(_handOrientation);
            _facingOrientation = rotation.OfVector(_facingOrientation);
        }

        /// <summary>
        /// A GeometryInstance of the symbol's profile extruded over the instance's length: in the family's own
        /// coordinates (rising along Z), placed by the instance transform.
        /// </summary>
        internal override GeometryElement BuildGeometry(Options options)
        {
            var symbol = Symbol;
            var length = ExtrusionLength;
            if (symbol?.Profile == null || length <= 0) return new GeometryElement(new List<GeometryObject>());
            var symbolSolid = GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop> { symbol.Profile }, XYZ.BasisZ, length);
            var symbolGeometry = new GeometryElement(new List<GeometryObject> { symbolSolid });
            var instance = new GeometryInstance(symbolGeometry, GetTransform(), Document, symbol.Id);
            return new GeometryElement(new List<GeometryObject> { instance });
        }
    }

    public partial class Element
    {
        /// <summary>Where the element is placed (a point or a curve), or null.</summary>
        public Location Location => GetLocation();

        /// <summary>Stand-in: the element's location; element classes that are placed override it.</summary>
        internal virtual Location GetLocation() => null;

        /// <summary>Stand-in: moves the element onto a new location curve; false when the element cannot take it.</summary>
        internal virtual bool SetLocationCurve(Curve curve) => false;
    }

    public abstract partial class Location : APIObject
    {
        protected Location(Element element) { Element = element; }

        internal Element Element { get; }

        public bool Move(XYZ translation)
        {
            if (translation == null) throw new ArgumentNullException(nameof(translation));
            Element.Document?.EnsureModifiable();
            return MoveBy(translation);
        }

        public bool Rotate(Line axis, double angle)
        {
            if (axis == null) throw new ArgumentNullException(nameof(axis));
            Element.Document?.EnsureModifiable();
            return RotateBy(axis, angle);
        }

        internal abstract bool MoveBy(XYZ translation);
        internal abstract bool RotateBy(Line axis, double angle);
    }

    public partial class LocationPoint : Location
    {
        internal LocationPoint(FamilyInstance instance) : base(instance) { }

        private FamilyInstance Instance => (FamilyInstance)Element;

        public XYZ Point
        {
            get => Instance.Origin;
            set
            {
                Element.Document?.EnsureModifiable();
                Instance.MoveTo(value ?? throw new ArgumentNullException(nameof(value)));
            }
        }

        /// <summary>The angle (radians) from the X axis to the instance's hand orientation, about Z.</summary>
        public double Rotation => Math.Atan2(Instance.HandOrientation.Y, Instance.HandOrientation.X);

        internal override bool MoveBy(XYZ translation)
        {
            Instance.MoveTo(Instance.Origin + translation);
            return true;
        }

        internal override bool RotateBy(Line axis, double angle)
        {
            Instance.Rotate(Transform.CreateRotationAtPoint(axis.Direction, angle, axis.Origin));
            return true;
        }
    }

    public partial class LocationCurve : Location
    {
        private readonly Curve _curve;

        internal LocationCurve(Element element, Curve curve) : base(element) { _curve = curve; }

        public Curve Curve
        {
            get => _curve;
            set
            {
                if (value == null) throw new ArgumentNullException(nameof(value));
                Element.Document?.EnsureModifiable();
                if (!Element.SetLocationCurve(value))
                    throw new ArgumentException("The element cannot take this curve as its location.", nameof(value));
            }
        }

        internal override bool MoveBy(XYZ translation) =>
            Element.SetLocationCurve(_curve.CreateTransformed(Transform.CreateTranslation(translation)));

        internal override bool RotateBy(Line axis, double angle) =>
            Element.SetLocationCurve(_curve.CreateTransformed(Transform.CreateRotationAtPoint(axis.Direction, angle, axis.Origin)));
    }
}
