// Stand-in for Revit's API: the extensible storage entities an element carries, and the erasing of a schema from a document.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
    public partial class Element
    {
        /// <summary>
        /// The element's entities by schema GUID. Each value is the element's own copy, never
        /// handed out and never changed in place: it is only replaced or removed, so a copy of this
        /// dictionary is a complete snapshot of the element's stored data (the state rule of Element.cs).
        /// </summary>
        private Dictionary<Guid, Entity> _entities = new Dictionary<Guid, Entity>();

        /// <summary>Returns a copy of the stored entity, or an invalid entity when there is none.</summary>
        public Entity GetEntity(Schema schema)
        {
            if (schema == null) throw new ArgumentNullException(nameof(schema));
            return _entities.TryGetValue(schema.GUID, out var entity) ? entity.Copy() : new Entity();
        }

        public void SetEntity(Entity entity)
        {
            if (entity == null) throw new ArgumentNullException(nameof(entity));
            if (!entity.IsValid()) throw new ArgumentException("The entity is not valid.", nameof(entity));
            Document?.EnsureModifiable();
            _entities[entity.SchemaGUID] = entity.Copy();
            entity.Schema.Holders.Add(this);
        }

        public bool DeleteEntity(Schema schema)
        {
            if (schema == null) throw new ArgumentNullException(nameof(schema));
            if (!_entities.ContainsKey(schema.GUID)) return false;
            Document?.EnsureModifiable();
            return _entities.Remove(schema.GUID);
        }

        /// <summary>Stand-in: removes the entity of the schema without the transaction check (erasing a schema).</summary>
        internal void RemoveEntityInternal(Guid schemaGuid) => _entities.Remove(schemaGuid);
    }

    public partial class Document
    {
        /// <summary>Deletes every entity of the schema from this document's elements, then the schema itself.</summary>
        public void EraseSchemaAndAllEntities(Schema schema)
        {
            if (schema == null) throw new ArgumentNullException(nameof(schema));
            foreach (var element in schema.Holders.Where(e => e.Document == this).ToList())
                element.RemoveEntityInternal(schema.GUID);
            Schema.Unregister(schema);
        }
    }
}
