// Stand-in for Revit's element model: the base types that every part of the Revit stand-in builds on.
using System;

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
        public int IntegerValue => (int)Value;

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
        public ElementId Id { get; internal set; } = ElementId.InvalidElementId;
        public Document Document { get; internal set; }
        public virtual string Name { get; set; } = string.Empty;
        public string UniqueId { get; internal set; } = Guid.NewGuid().ToString();
        public bool IsValidObject => Document != null;
        public void Dispose() { }
    }

    public partial class ElementType : Element
    {
    }

    public partial class Document
    {
    }
}
