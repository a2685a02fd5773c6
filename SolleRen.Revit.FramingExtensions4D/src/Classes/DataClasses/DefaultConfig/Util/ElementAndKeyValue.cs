/*
 * Pairs a Revit element with a KeyValue in one object whose public fields stay writable; the
 * constructor assigns both arguments without checking them.
 */
using SolleRen.ElementExtentions.StorageClasses;
using Autodesk.Revit.DB;

namespace SolleRen.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig.Util
{
    public class ElementAndKeyValue
    {
        public Element Element;
        public KeyValue KeyValue;

        public ElementAndKeyValue(Element element, KeyValue keyValue)
        {
            Element = element;
            KeyValue = keyValue;
        }
    }
}
