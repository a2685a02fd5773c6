using Autodesk.Revit.DB;

namespace SolleRen.Revit.InsertExtensions.Model.DataObjects
{
    /// <summary>
    /// A host end that runs into another element: ConnectedEndIndex is the host end, and
    /// DirectionFromIntersectionToConnectedElement the unit vector out of that end, toward the other element.
    /// </summary>
    public class EndConnectionData
    {
        public long ConnectToElementId { get; set; }
        public int ConnectedEndIndex { get; set; }
        public XYZ DirectionFromIntersectionToConnectedElement { get; set; }
    }
}
