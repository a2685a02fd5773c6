using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using SolleRen.Utilities.Extensions;

namespace SolleRen.Revit.FramingExtensions4D.NewFolder
{
    /// <summary>
    /// A material as it is saved with a setting: its element id value and its name. Serialized
    /// with XmlSerializer; FillMaterialInfo binds a saved material to the document again.
    /// </summary>
    public class PersistableMaterial
    {
        /// <summary>
        /// The material's element id value; -1 while no material of the document is chosen.
        /// </summary>
        public long Id { get; set; } = -1;

        public string Name { get; set; }

        /// <summary>
        /// The document the material was read from or bound to; not saved.
        /// </summary>
        [XmlIgnore]
        public Document Document { get; set; }

        public PersistableMaterial()
        {

        }

        public PersistableMaterial(Material material)
        {
            Document = material.Document;
            Id = material.Id.IntOrLong();
            Name = material.Name;
        }

        /// <summary>
        /// No material of the document chosen yet.
        /// </summary>
        public PersistableMaterial(Document doc)
        {
            Document = doc;
        }

        /// <summary>
        /// Binds the saved material to the document: when its id is a material of the document the
        /// name is taken from it; otherwise the material of the same name (looked up in the given
        /// list, else in the document) gives the id. A material found by neither keeps its values.
        /// </summary>
        public void FillMaterialInfo(Document doc, List<PersistableMaterial> allProjectMaterials = null)
        {
            Document = doc;

            if (doc?.GetElement(ElementIdWrapper.Create(Id)) is Material material)
            {
                Name = material.Name;
                return;
            }

            PersistableMaterial byName = allProjectMaterials?.FirstOrDefault(x => x.Name == Name);
            if (byName != null)
            {
                Id = byName.Id;
                return;
            }

            Material materialByName = doc == null ? null : new FilteredElementCollector(doc).OfClass(typeof(Material))
                .Cast<Material>().FirstOrDefault(x => x.Name == Name);
            if (materialByName != null)
            {
                Id = materialByName.Id.IntOrLong();
            }
        }
    }
}
