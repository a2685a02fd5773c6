using Autodesk.Revit.DB;
using SolleRen.Revit.ReinforcementTools.Enums;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools
{
    /// <summary>
    /// Contains information about a wall's connection type and geometrical relationships with connected elements
    /// </summary>
    public class WallConnectionInfo
    {
        /// <summary>
        /// Gets or sets the type of structural connection between walls
        /// </summary>
        public WallConnectionType ConnectionType { get; set; }

        /// <summary>
        /// Gets or sets the id of the connected wall
        /// </summary>
        public long ConnectedElementId { get; set; }

        /// <summary>
        /// Gets or sets the direction vector of the connected wall
        /// </summary>
        public XYZ ConnectedElementDirection { get; set; }

        /// <summary>
        /// Gets or sets the direction vector of the connected wall from the connection point
        /// </summary>
        public XYZ ConnectedElementDirectionFromConnection { get; set; }

        /// <summary>
        /// Gets or sets the end point of the connected wall on the main face
        /// </summary>
        public XYZ ConnectedElementEndPointOnMainFace { get; set; }

        /// <summary>
        /// Gets or sets the index of the end of the current wall that is connected
        /// </summary>
        public int ConnectedEndIndex { get; set; }

        /// <summary>
        /// Gets or sets the width of the connected wall
        /// </summary>
        public double ConnectedElementWidth { get; set; }
    }
}
