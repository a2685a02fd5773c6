// Stand-in for Revit's element model: the base types that every part of the Revit stand-in builds on.
// State rule of the stand-in (so that transactions can roll back, see Document.Journal.cs): an element keeps its
// state in its own fields, each holding an immutable value (ElementId, XYZ, Curve, string, numbers, enums, ...)
// or a List/Dictionary/HashSet of such values. Rolling back restores every field of every element.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class APIObject : IDisposable
    {
        public virtual bool IsReadOnly => false;
        public void Dispose() { }
    }

    public partial class ElementId : IEquatable<ElementId>, IComparable<ElementId>
    {
        public static readonly ElementId InvalidElementId = new ElementId(-1L);

        public ElementId(long id) { Value = id; }
        public ElementId(int id) : this((long)id) { }
        public ElementId(BuiltInCategory category) : this((long)category) { }
        public ElementId(BuiltInParameter parameter) : this((long)parameter) { }

        public long Value { get; }

        public bool Equals(ElementId other) => !(other is null) && other.Value == Value;
        public int CompareTo(ElementId other) => Value.CompareTo(other.Value);
        public override bool Equals(object obj) => Equals(obj as ElementId);
        public override int GetHashCode() => Value.GetHashCode();
        public override string ToString() => Value.ToString();
        public static bool operator ==(ElementId a, ElementId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
    }

    public partial class Element : IDisposable
    {
        private BuiltInCategory _category = BuiltInCategory.INVALID;
        private ElementId _typeId = ElementId.InvalidElementId;
        private bool _pinned;
        /// <summary>The element's parameters by key (see ParameterKey); each value is immutable and replaced on Set.</summary>
        private Dictionary<string, ParameterSlot> _parameters = new Dictionary<string, ParameterSlot>();

        public ElementId Id { get; internal set; } = ElementId.InvalidElementId;
        public Document Document { get; internal set; }
        public virtual string Name { get; set; } = string.Empty;
        public string UniqueId { get; internal set; } = Guid.NewGuid().ToString();
        public bool IsValidObject => Document != null;
        public void Dispose() { }

        /// <summary>The category the element belongs to, or null when it has none.</summary>
        public virtual Category Category =>
            Document == null || BuiltInCategoryOfElement == BuiltInCategory.INVALID ? null : Category.GetCategory(Document, BuiltInCategoryOfElement);

        /// <summary>Stand-in: the built-in category this element is in (what Category reports).</summary>
        internal virtual BuiltInCategory BuiltInCategoryOfElement
        {
            get => _category;
            set => _category = value;
        }

        public bool Pinned
        {
            get => _pinned;
            set
            {
                Document?.EnsureModifiable();
                _pinned = value;
            }
        }

        public ElementId LevelId { get; internal set; } = ElementId.InvalidElementId;

        public ElementId OwnerViewId { get; internal set; } = ElementId.InvalidElementId;

        public bool ViewSpecific => OwnerViewId != ElementId.InvalidElementId;

        public ElementId GetTypeId() => _typeId;

        /// <summary>Stand-in: sets the type without the checks of ChangeTypeId (used when an element is made).</summary>
        internal void SetTypeIdInternal(ElementId typeId) => _typeId = typeId ?? ElementId.InvalidElementId;

        public ElementId ChangeTypeId(ElementId typeId)
        {
            if (typeId == null) throw new ArgumentNullException(nameof(typeId));
            Document?.EnsureModifiable();
            var type = Document?.GetElement(typeId) as ElementType;
            if (type == null)
                throw new ArgumentException("The id is not the id of an element type.", nameof(typeId));
            _typeId = typeId;
            return Id;
        }

        #region Parameters

        /// <summary>The built-in parameter of this element, or null when the element has no such parameter.</summary>
        public Parameter get_Parameter(BuiltInParameter parameterId)
        {
            var key = ParameterKey(parameterId);
            return _parameters.ContainsKey(key) ? new Parameter(this, key) : null;
        }

        /// <summary>The first parameter whose definition has this name, or null.</summary>
        public Parameter LookupParameter(string name)
        {
            var key = _parameters.FirstOrDefault(p => p.Value.Name == name).Key;
            return key == null ? null : new Parameter(this, key);
        }

        public ParameterSet Parameters
        {
            get
            {
                var set = new ParameterSet();
                foreach (var key in _parameters.Keys) set.Insert(new Parameter(this, key));
                return set;
            }
        }

        internal static string ParameterKey(BuiltInParameter parameterId) => "BIP:" + parameterId;
        internal static string ParameterKey(string name) => "NAME:" + name;

        internal ParameterSlot GetSlot(string key) => _parameters.TryGetValue(key, out var slot) ? slot : null;

        internal void SetSlot(string key, ParameterSlot slot) => _parameters[key] = slot;

        /// <summary>Stand-in: adds (or replaces) a built-in parameter with its value.</summary>
        internal void DefineParameter(BuiltInParameter parameterId, StorageType storageType, object value, bool isReadOnly = false)
        {
            _parameters[ParameterKey(parameterId)] =
                new ParameterSlot(BuiltInParameterNames.Get(parameterId), parameterId, storageType, isReadOnly, value, value != null);
        }

        /// <summary>Stand-in: adds (or replaces) a named (family or shared) parameter with its value.</summary>
        internal void DefineParameter(string name, StorageType storageType, object value, bool isReadOnly = false)
        {
            _parameters[ParameterKey(name)] =
                new ParameterSlot(name, BuiltInParameter.INVALID, storageType, isReadOnly, value, value != null);
        }

        /// <summary>Stand-in: sets a parameter value without the read-only and transaction checks.</summary>
        internal void SetParameterValueInternal(BuiltInParameter parameterId, object value)
        {
            var key = ParameterKey(parameterId);
            var slot = GetSlot(key);
            if (slot == null) DefineParameter(parameterId, StorageTypeOf(value), value, true);
            else _parameters[key] = slot.With(value);
        }

        /// <summary>Stand-in: called after a parameter of the element was set, for elements that derive state from parameters.</summary>
        internal virtual void OnParameterChanged(string key) { }

        internal static StorageType StorageTypeOf(object value)
        {
            switch (value)
            {
                case double _: return StorageType.Double;
                case int _: return StorageType.Integer;
                case bool _: return StorageType.Integer;
                case string _: return StorageType.String;
                case ElementId _: return StorageType.ElementId;
                default: return StorageType.None;
            }
        }

        #endregion

        #region Geometry and relations

        /// <summary>The element's geometry, or null when it has none.</summary>
        public GeometryElement get_Geometry(Options options) => BuildGeometry(options ?? new Options());

        /// <summary>Stand-in: computes the geometry; element classes with geometry override it.</summary>
        internal virtual GeometryElement BuildGeometry(Options options) => null;

        /// <summary>The geometry object the reference points at (the stand-in's references carry it).</summary>
        public GeometryObject GetGeometryObjectFromReference(Reference reference)
        {
            if (reference == null) throw new ArgumentNullException(nameof(reference));
            return reference.GeometryObject;
        }

        /// <summary>
        /// The ids of the elements that depend on this one (that Revit deletes with it), this element included,
        /// passing the filter when one is given.
        /// </summary>
        public IList<ElementId> GetDependentElements(ElementFilter filter)
        {
            if (Document == null) return new List<ElementId>();
            return Document.CollectDeletionSet(new[] { Id })
                .Select(id => Document.GetElement(id))
                .Where(e => e != null && (filter == null || filter.PassesFilter(e)))
                .Select(e => e.Id)
                .ToList();
        }

        /// <summary>Stand-in: the ids of the elements this one cannot exist without (deleting one of them deletes this one).</summary>
        internal virtual IEnumerable<ElementId> GetOwnerIds()
        {
            yield break;
        }

        #endregion
    }

    public partial class ElementType : Element
    {
        public virtual string FamilyName => string.Empty;
    }
}
