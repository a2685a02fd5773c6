// Stand-in for Revit's API: Entity, the values of one extensible storage schema kept on an element.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public partial class Entity : IDisposable
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        /// <summary>An invalid entity, as Element.GetEntity returns when the element has none.</summary>
        public Entity() { }

        public Entity(Schema schema)
        {
            Schema = schema ?? throw new ArgumentNullException(nameof(schema));
        }

        public Entity(Guid guid) : this(Schema.Lookup(guid)) { }

        public Schema Schema { get; }
        public Guid SchemaGUID => Schema?.GUID ?? Guid.Empty;
        public bool IsValidObject => true;

        public bool IsValid() => Schema != null;

        public T Get<T>(string fieldName) => Get<T>(FieldOf(fieldName));

        /// <summary>A field never set reads as the default value: an empty string for strings.</summary>
        public T Get<T>(Field field)
        {
            CheckField(field, typeof(T));
            if (_values.TryGetValue(field.FieldName, out var value)) return (T)value;
            return typeof(T) == typeof(string) ? (T)(object)string.Empty : default(T);
        }

        public void Set<T>(string fieldName, T value) => Set(FieldOf(fieldName), value);

        public void Set<T>(Field field, T value)
        {
            CheckField(field, typeof(T));
            _values[field.FieldName] = value;
        }

        internal Entity Copy()
        {
            var copy = Schema == null ? new Entity() : new Entity(Schema);
            foreach (var pair in _values) copy._values[pair.Key] = pair.Value;
            return copy;
        }

        private Field FieldOf(string fieldName)
        {
            if (!IsValid()) throw new InvalidOperationException("The entity is not valid.");
            return Schema.GetField(fieldName) ?? throw new ArgumentException("The schema " + Schema.SchemaName + " has no field " + fieldName + ".", nameof(fieldName));
        }

        private void CheckField(Field field, Type type)
        {
            if (!IsValid()) throw new InvalidOperationException("The entity is not valid.");
            if (field == null) throw new ArgumentNullException(nameof(field));
            if (!ReferenceEquals(field.Schema, Schema)) throw new ArgumentException("The field belongs to another schema.", nameof(field));
            if (field.ValueType != type) throw new ArgumentException("The field " + field.FieldName + " holds " + field.ValueType.Name + ", not " + type.Name + ".", nameof(field));
        }

        public void Dispose() { }
    }
}
