// Stand-in for Revit's API: Field of an extensible storage schema (simple fields only).
using System;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public partial class Field : IDisposable
    {
        internal Field(Schema schema, string fieldName, Type valueType)
        {
            Schema = schema;
            FieldName = fieldName;
            ValueType = valueType;
        }

        public Schema Schema { get; }
        public string FieldName { get; }
        public Type ValueType { get; }

        public void Dispose() { }
    }
}
