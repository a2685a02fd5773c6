using System.Linq;
using Autodesk.Revit.DB;

namespace SolleRen.ElementUtils
{
    public static partial class HostObjectUtilities
    {
        /// <summary>
        /// The element a part was cut from (through parts of parts); any other element is its own parent.
        /// </summary>
        public static Element GetParentHostObject(this Element element)
        {
            while (element is Part part)
            {
                var sourceId = part.GetSourceElementIds().FirstOrDefault();
                if (sourceId == null) break;
                element = element.Document.GetElement(sourceId.HostElementId);
            }
            return element;
        }
    }
}
