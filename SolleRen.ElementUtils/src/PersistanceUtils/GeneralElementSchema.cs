using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using SolleRen.ElementUtils.PersistanceUtils.Serializing;

namespace SolleRen.ElementUtils.PersistanceUtils
{
    /// <summary>
    /// Keeps one record of type T on an element, as XML text in the element's extensible storage
    /// entity of one schema. A schema that replaces an older one names it as legacy: a record still
    /// in the legacy schema is read from there, and saving moves it to the current schema.
    /// </summary>
    public class GeneralElementSchema<T> where T : class
    {
        private const string DataFieldName = "Data";

        private readonly Guid? _legacySchemaGuid;

        public GeneralElementSchema(string schemaGuid, string schemaName, string legacySchemaGuid = null)
        {
            SchemaGuid = new Guid(schemaGuid);
            SchemaName = schemaName;
            _legacySchemaGuid = legacySchemaGuid == null ? (Guid?)null : new Guid(legacySchemaGuid);
        }

        public Guid SchemaGuid { get; }

        public string SchemaName { get; }

        /// <summary>
        /// The record stored on the element, or null when it has none.
        /// </summary>
        public T GetInfo(Element element)
        {
            var xml = ReadData(element, SchemaGuid);
            if (string.IsNullOrEmpty(xml) && _legacySchemaGuid.HasValue)
            {
                xml = ReadData(element, _legacySchemaGuid.Value);
            }
            return string.IsNullOrEmpty(xml) ? null : XmlStringSerializer.Deserialize<T>(xml);
        }

        /// <summary>
        /// Replaces the record stored on the element. Needs an open transaction, like every change
        /// to an element.
        /// </summary>
        public void SaveInfo(Element element, T info)
        {
            SaveInfo(element, info, out _);
        }

        /// <summary>
        /// As SaveInfo; wasMigrated tells that the element still held the record in the legacy
        /// schema, which this save has removed.
        /// </summary>
        public void SaveInfo(Element element, T info, out bool wasMigrated)
        {
            var entity = new Entity(GetOrCreateSchema());
            entity.Set(DataFieldName, XmlStringSerializer.Serialize(info));
            element.SetEntity(entity);

            wasMigrated = false;
            var legacySchema = _legacySchemaGuid.HasValue ? Schema.Lookup(_legacySchemaGuid.Value) : null;
            if (legacySchema != null)
            {
                wasMigrated = element.DeleteEntity(legacySchema);
            }
        }

        /// <summary>
        /// Removes the record from the element, in the current and in the legacy schema.
        /// </summary>
        public void DeleteAllFrom(Element element)
        {
            var schema = Schema.Lookup(SchemaGuid);
            if (schema != null)
            {
                element.DeleteEntity(schema);
            }
            var legacySchema = _legacySchemaGuid.HasValue ? Schema.Lookup(_legacySchemaGuid.Value) : null;
            if (legacySchema != null)
            {
                element.DeleteEntity(legacySchema);
            }
        }

        private static string ReadData(Element element, Guid schemaGuid)
        {
            var schema = Schema.Lookup(schemaGuid);
            if (schema?.GetField(DataFieldName) == null)
            {
                return null;
            }
            var entity = element.GetEntity(schema);
            return entity.IsValid() ? entity.Get<string>(DataFieldName) : null;
        }

        private Schema GetOrCreateSchema()
        {
            var schema = Schema.Lookup(SchemaGuid);
            if (schema != null)
            {
                return schema;
            }
            var builder = new SchemaBuilder(SchemaGuid);
            builder.SetSchemaName(SchemaName);
            builder.SetReadAccessLevel(AccessLevel.Public);
            builder.SetWriteAccessLevel(AccessLevel.Public);
            builder.AddSimpleField(DataFieldName, typeof(string));
            return builder.Finish();
        }
    }
}
