using Autodesk.Revit.DB;
using Location = SolleRen.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop.Location;

namespace SolleRen.Revit.InsertExtensions.Model.DataObjects
{
    /// <summary>
    /// An element whose end meets the host: ConnectionDirection tells where on the host (start, end or between),
    /// ConnectedEndIndex the host end nearest the joint, OtherConnectedElementEndIndex the end of the other element
    /// at the joint, and ConnectedElementDirectionFromConnection the unit vector from the joint along the other
    /// element toward its far end.
    /// </summary>
    public class ConnectionData
    {
        public long ConnectToElementId { get; set; }
        public Location ConnectionDirection { get; set; }
        public int ConnectedEndIndex { get; set; }
        public int OtherConnectedElementEndIndex { get; set; }
        public XYZ ConnectedElementDirectionFromConnection { get; set; }
    }
}
