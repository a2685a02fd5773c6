using Autodesk.Revit.DB;

namespace SolleRen.Revit.InsertExtensions.Model.Detailers
{
    /// <summary>
    /// Settings shared by the detail helpers; the caller sets the document before it asks for joints.
    /// </summary>
    public static class DetailSettings
    {
        public static Document doc;
    }
}
