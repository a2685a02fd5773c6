// Stand-in for Revit's API: Schema of extensible storage, the layout of the entities that elements carry.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public enum AccessLevel
    {
        Public = 1,
        Vendor = 2,
        Application = 3
    }

    public partial class Schema : IDisposable
    {
        // Schemas live in the session's memory, as in Revit, where a schema once built is found by its GUID.
        private static readonly Dictionary<Guid, Schema> _schemas = new Dictionary<Guid, Schema>();

        private readonly List<Field> _fields = new List<Field>();

        // Elements that have held an entity of this schema; EraseSchemaAndAllEntities goes through them.
        internal readonly HashSet<Element> Holders = new HashSet<Element>();

        internal Schema(Guid guid, string schemaName, AccessLevel readAccessLevel, AccessLevel writeAccessLevel, string vendorId)
        {
            GUID = guid;
            SchemaName = schemaName;
            ReadAccessLevel = readAccessLevel;
            WriteAccessLevel = writeAccessLevel;
            VendorId = vendorId;
        }

        public Guid GUID { get; }
        public string SchemaName { get; }
        public AccessLevel ReadAccessLevel { get; }
        public AccessLevel WriteAccessLevel { get; }
        public string VendorId { get; }
        public bool IsValidObject => _schemas.TryGetValue(GUID, out var s) && ReferenceEquals(s, this);

        public static Schema Lookup(Guid guid)
        {
            return _schemas.TryGetValue(guid, out var schema) ? schema : null;
        }

        public Field GetField(string fieldName)
        {
            return _fields.FirstOrDefault(f => f.FieldName == fieldName);
        }

        internal void AddField(Field field)
        {
            _fields.Add(field);
        }

        internal static void Register(Schema schema)
        {
            if (_schemas.ContainsKey(schema.GUID))
                throw new InvalidOperationException("A schema with GUID " + schema.GUID + " already exists.");
            _schemas.Add(schema.GUID, schema);
        }

        internal static void Unregister(Schema schema)
        {
            if (schema.IsValidObject)
                _schemas.Remove(schema.GUID);
        }

        public void Dispose() { }
    }
}
