using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace SolleRen.ElementUtils.ExtensibleStorageUtils
{
    public static class SchemaUtils
    {
        /// <summary>
        /// Erases the schema with this GUID and all its entities from the document. Nothing happens
        /// when no such schema is loaded.
        /// </summary>
        public static void EraseSchemaAndAllEntities(string guid, Document doc)
        {
            var schema = Schema.Lookup(new Guid(guid));
            if (schema != null)
            {
                doc.EraseSchemaAndAllEntities(schema);
            }
        }
    }
}
