namespace SolleRen.ElementExtentions.StorageClasses
{
    /// <summary>
    /// One pair kept by InsertedElementData: the element an insert belongs to and the inserted element.
    /// </summary>
    public class InsertedElementDataItem
    {
        public Autodesk.Revit.DB.Element RelatedElement;
        public Autodesk.Revit.DB.Element InsertedElement;
    }
}
