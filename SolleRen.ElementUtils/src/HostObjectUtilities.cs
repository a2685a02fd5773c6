using System.Linq;
using Autodesk.Revit.DB;

namespace SolleRen.ElementUtils
{
    public static partial class HostObjectUtilities
    {
        /// <summary>
        /// The host object (a wall, a floor) a part was cut from, through parts of parts; a host
        /// object is its own parent. Null for other elements.
        /// </summary>
        public static HostObject GetParentHostObject(this Element element)
        {
            while (element is Part part)
            {
                var sourceId = part.GetSourceElementIds().FirstOrDefault();
                if (sourceId == null) break;
                element = element.Document.GetElement(sourceId.HostElementId);
            }
            return element as HostObject;
        }
    }
}
