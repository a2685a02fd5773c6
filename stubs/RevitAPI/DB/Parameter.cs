// Stand-in for Revit's API: parameters of elements (values are kept on the element, see Element.cs).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public enum StorageType
    {
        None = 0,
        Integer = 1,
        Double = 2,
        String = 3,
        ElementId = 4,
    }

    /// <summary>Stand-in: one parameter of an element, immutable (Set replaces it on the element).</summary>
    internal sealed class ParameterSlot
    {
        public ParameterSlot(string name, BuiltInParameter builtInParameter, StorageType storageType, bool isReadOnly, object value, bool hasValue)
        {
            Name = name;
            BuiltInParameter = builtInParameter;
            StorageType = storageType;
            IsReadOnly = isReadOnly;
            Value = value;
            HasValue = hasValue;
        }

        public string Name { get; }
        public BuiltInParameter BuiltInParameter { get; }
        public StorageType StorageType { get; }
        public bool IsReadOnly { get; }
        public object Value { get; }
        public bool HasValue { get; }

        public ParameterSlot With(object value) => new ParameterSlot(Name, BuiltInParameter, StorageType, IsReadOnly, value, value != null);
    }

    public abstract partial class Definition : APIObject
    {
        public string Name { get; internal set; }
    }

    public partial class InternalDefinition : Definition
    {
        public BuiltInParameter BuiltInParameter { get; internal set; } = BuiltInParameter.INVALID;
    }

    public partial class Parameter : APIObject
    {
        private readonly string _key;

        internal Parameter(Element element, string key)
        {
            Element = element;
            _key = key;
        }

        private ParameterSlot Slot => Element.GetSlot(_key)
            ?? throw new Autodesk.Revit.Exceptions.InvalidObjectException("The parameter no longer exists.");

        public Element Element { get; }

        public Definition Definition => new InternalDefinition { Name = Slot.Name, BuiltInParameter = Slot.BuiltInParameter };

        public ElementId Id => Slot.BuiltInParameter != BuiltInParameter.INVALID
            ? new ElementId(Slot.BuiltInParameter)
            : new ElementId(Math.Abs((long)Slot.Name.GetHashCode()) + 1);

        public StorageType StorageType => Slot.StorageType;
        public bool HasValue => Slot.HasValue;
        public override bool IsReadOnly => Slot.IsReadOnly;

        public double AsDouble() => Slot.StorageType == StorageType.Double && Slot.Value is double d ? d : 0.0;

        public int AsInteger()
        {
            if (Slot.StorageType != StorageType.Integer) return 0;
            switch (Slot.Value)
            {
                case int i: return i;
                case bool b: return b ? 1 : 0;
                default: return 0;
            }
        }

        /// <summary>Null unless the parameter stores a string.</summary>
        public string AsString() => Slot.StorageType == StorageType.String ? Slot.Value as string : null;

        public ElementId AsElementId() =>
            Slot.StorageType == StorageType.ElementId ? (Slot.Value as ElementId ?? ElementId.InvalidElementId) : ElementId.InvalidElementId;

        public bool Set(double value) => SetValue(StorageType.Double, value);
        public bool Set(int value) => SetValue(StorageType.Integer, value);
        public bool Set(string value) => SetValue(StorageType.String, value);

        public bool Set(ElementId value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));
            return SetValue(StorageType.ElementId, value);
        }

        private bool SetValue(StorageType storageType, object value)
        {
            var slot = Slot;
            if (slot.IsReadOnly) throw new InvalidOperationException("The parameter is read-only.");
            if (slot.StorageType != storageType) return false;
            Element.Document?.EnsureModifiable();
            Element.SetSlot(_key, slot.With(value));
            Element.OnParameterChanged(_key);
            return true;
        }
    }

    public partial class ParameterSet : IEnumerable
    {
        private readonly List<Parameter> _parameters = new List<Parameter>();

        public int Size => _parameters.Count;
        public bool IsEmpty => _parameters.Count == 0;
        public bool Insert(Parameter parameter)
        {
            _parameters.Add(parameter);
            return true;
        }
        public IEnumerator GetEnumerator() => _parameters.GetEnumerator();
    }
}
