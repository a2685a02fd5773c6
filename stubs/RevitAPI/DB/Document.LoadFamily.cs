// Stand-in for Revit's API: loading a family file into a document.
using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        /// <summary>
        /// Loads the family file into the document inside the open transaction. As in Revit, false
        /// (and the family already there) when a family of that name is loaded, and an exception
        /// for a missing file. The stand-in does not read the file's content: the family takes its
        /// name from the file name and has no types.
        /// </summary>
        public bool LoadFamily(string filename, out Family family)
        {
            if (string.IsNullOrEmpty(filename)) throw new ArgumentNullException(nameof(filename));
            if (!File.Exists(filename))
                throw new System.ArgumentException("The family file does not exist: " + filename);

            var name = Path.GetFileNameWithoutExtension(filename);
            family = Elements.OfType<Family>().FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
            if (family != null) return false;

            family = AddElement(new Family(name, BuiltInCategory.OST_GenericModel, StructuralMaterialType.Undefined));
            return true;
        }
    }
}
