// Stand-in for Revit's API: SchemaBuilder, which lays out and registers an extensible storage schema.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public partial class SchemaBuilder : IDisposable
    {
        private readonly Guid _guid;
        private string _schemaName;
        private AccessLevel _readAccessLevel = AccessLevel.Public;
        private AccessLevel _writeAccessLevel = AccessLevel.Public;
        private readonly List<FieldBuilder> _fields = new List<FieldBuilder>();
        private bool _finished;

        public SchemaBuilder(Guid guid)
        {
            _guid = guid;
        }

        public SchemaBuilder SetSchemaName(string schemaName)
        {
            _schemaName = schemaName;
            return this;
        }

        public SchemaBuilder SetReadAccessLevel(AccessLevel readAccessLevel)
        {
            _readAccessLevel = readAccessLevel;
            return this;
        }

        public SchemaBuilder SetWriteAccessLevel(AccessLevel writeAccessLevel)
        {
            _writeAccessLevel = writeAccessLevel;
            return this;
        }

        public FieldBuilder AddSimpleField(string fieldName, Type fieldType)
        {
            if (string.IsNullOrEmpty(fieldName)) throw new ArgumentException("The field name is empty.", nameof(fieldName));
            if (fieldType == null) throw new ArgumentNullException(nameof(fieldType));
            if (_fields.Exists(f => f.FieldName == fieldName))
                throw new ArgumentException("The schema already has a field named " + fieldName + ".", nameof(fieldName));
            var builder = new FieldBuilder(fieldName, fieldType);
            _fields.Add(builder);
            return builder;
        }

        /// <summary>
        /// Registers the schema in the session. A second schema with the same GUID is refused, as
        /// in Revit, so callers look it up first.
        /// </summary>
        public Schema Finish()
        {
            if (_finished) throw new InvalidOperationException("The schema has already been built.");
            if (string.IsNullOrEmpty(_schemaName)) throw new InvalidOperationException("The schema has no name.");
            var schema = new Schema(_guid, _schemaName, _readAccessLevel, _writeAccessLevel, string.Empty);
            foreach (var f in _fields)
                schema.AddField(new Field(schema, f.FieldName, f.FieldType));
            Schema.Register(schema);
            _finished = true;
            return schema;
        }

        public void Dispose() { }
    }

    public partial class FieldBuilder : IDisposable
    {
        internal FieldBuilder(string fieldName, Type fieldType)
        {
            FieldName = fieldName;
            FieldType = fieldType;
        }

        internal string FieldName { get; }
        internal Type FieldType { get; }
        public void Dispose() { }
    }
}
