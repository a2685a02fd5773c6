using Autodesk.Revit.DB;

namespace SolleRen.Revit.InsertExtensions.Model.Base
{
    /// <summary>
    /// An element that hosts details, seen through its location line and its width.
    /// </summary>
    public class ElementHost
    {
        public Element Element { get; }

        /// <summary>
        /// The location curve of the element, or null when it has none.
        /// </summary>
        public Curve LocationCurve => (Element?.Location as LocationCurve)?.Curve;

        /// <summary>
        /// The full width of a wall; 0 for other elements.
        /// </summary>
        public double Width => (Element as Wall)?.Width ?? 0;

        private ElementHost(Element element)
        {
            Element = element;
        }

        public static ElementHost GetObjectHost(Element element)
        {
            return element == null ? null : new ElementHost(element);
        }
    }
}
