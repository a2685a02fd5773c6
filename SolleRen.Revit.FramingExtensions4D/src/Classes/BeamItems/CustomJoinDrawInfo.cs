using System.Windows;
using SolleRen.Revit.FramingExtensions4D.Classes.Joins.CustomFramingJoins.ViewModel;

namespace SolleRen.Revit.FramingExtensions4D.Classes.BeamItems
{
    /// <summary>
    /// Collects, while a join preview is drawn, where the last drawn group of items started and
    /// ended, so later items can be placed relative to it.
    /// </summary>
    public class CustomJoinDrawInfo
    {
        public bool HasDrawnGroup { get; private set; }

        /// <summary>
        /// Top-left of the first item of the last drawn group.
        /// </summary>
        public Point LastGroupStart { get; private set; }

        /// <summary>
        /// Where the next item after the last drawn group would start.
        /// </summary>
        public Point LastGroupEnd { get; private set; }

        public string LastGroupUid { get; private set; }

        public void OnGroupDrawEnd(Point groupStart, Point groupEnd, BeamItemOnGrid lastItem)
        {
            LastGroupStart = groupStart;
            LastGroupEnd = groupEnd;
            LastGroupUid = lastItem?.GroupUid;
            HasDrawnGroup = true;
        }
    }
}
