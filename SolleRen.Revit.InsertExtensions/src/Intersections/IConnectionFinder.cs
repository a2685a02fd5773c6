using System.Collections.Generic;
using SolleRen.Revit.InsertExtensions.Model.DataObjects;
using SolleRen.Revit.InsertExtensions.Model.Types;

namespace SolleRen.Revit.InsertExtensions.Intersections
{
    /// <summary>
    /// Finds the joints of one host with the elements around it.
    /// </summary>
    public interface IConnectionFinder
    {
        /// <summary>
        /// Elements whose end meets the host: at its ends, or, for HorizontalMiddle, between them.
        /// </summary>
        IEnumerable<ConnectionData> GetConnectedElements(ConnectionDirection direction);

        /// <summary>
        /// Host ends that run into another element: near that element's ends, or, for HorizontalMiddle and
        /// HorizontalBoth, between them.
        /// </summary>
        IEnumerable<EndConnectionData> GetConnectionEnds(ConnectionDirection direction);
    }
}
