using System.Windows;
using SolleRen.Revit.FramingExtensions4D.Classes.Joins.CustomFramingJoins.Model;
using SolleRen.Revit.FramingExtensions4D.Classes.Joins.CustomFramingJoins.ViewModel;

namespace SolleRen.Revit.FramingExtensions4D.Classes.BeamItems
{
    /// <summary>
    /// Places the items of a group that joins the previous group Y-rotated: they keep the Y of the
    /// previous group's last item instead of starting again at the top of the canvas.
    /// </summary>
    public class CustomJoinYRotatedJoinToPreviousDrawCalculator
    {
        private bool _currentGroupJoinsToPrevious;
        private bool _hasPreviousGroup;
        private Point _previousGroupLastItemTopLeft;

        /// <summary>
        /// Called for every item before it is placed; the first item of a group decides whether the
        /// whole group joins the previous one.
        /// </summary>
        public void OnNewGroupStart(BeamItemOnGrid item)
        {
            if (item.IndexInGroup == 0)
            {
                _currentGroupJoinsToPrevious = item.RotatedPosition == JoinItemRotatedPositionType.YRotatedJoinToPrevious;
            }
        }

        public void OnYTranslationCalculated(BeamItemOnGrid item, ref Point currentItemTopLeft)
        {
            if (_currentGroupJoinsToPrevious && _hasPreviousGroup)
            {
                currentItemTopLeft = new Point(currentItemTopLeft.X, _previousGroupLastItemTopLeft.Y);
            }
        }

        /// <summary>
        /// Called for every item after it is placed; the last item of a group is remembered.
        /// </summary>
        public void OnNewGroupEnd(BeamItemOnGrid item, Point currentItemTopLeft)
        {
            if (item.IndexInGroup == item.TotalCountInGroup - 1)
            {
                _previousGroupLastItemTopLeft = currentItemTopLeft;
                _hasPreviousGroup = true;
            }
        }
    }
}
