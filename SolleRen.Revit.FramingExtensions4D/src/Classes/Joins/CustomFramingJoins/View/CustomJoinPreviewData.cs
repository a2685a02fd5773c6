using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using SolleRen.Revit.FramingExtensions4D.Classes.BeamItems;
using SolleRen.Revit.FramingExtensions4D.Classes.Framing.CustomJoins;
using SolleRen.Revit.FramingExtensions4D.Classes.Joins.CustomFramingJoins.Model;
using SolleRen.Revit.FramingExtensions4D.Classes.Joins.CustomFramingJoins.ViewModel;

namespace SolleRen.Revit.FramingExtensions4D.Classes.Joins.CustomFramingJoins.View
{
    /// <summary>
    /// Layout of a join preview in canvas units (the canvas is CanvasWidth wide): the main wall runs
    /// along X from the left edge, the other wall meets it at its start and runs down. Items are
    /// drawn inside the main wall, starting at CanvasTopLeft.
    /// </summary>
    public class CustomJoinPreviewData
    {
        public const double CanvasWidth = 600;
        public const double WallThickness = 220;
        public const double SecondWallLength = 300;

        /// <summary>
        /// Space between a wall side and the items' cells.
        /// </summary>
        public const double Padding = 10;

        public CustomJoinTypeIdentity Identity { get; }

        public Point CanvasTopLeft { get; }

        public Point HorizontalWallSide1Start { get; }
        public Point HorizontalWallSide1End { get; }
        public Point HorizontalWallSide2Start { get; }
        public Point HorizontalWallSide2End { get; }

        /// <summary>
        /// Where side 2 would start if the main wall ended square at its start.
        /// </summary>
        public Point HorizontalWallSide2StartVirtual { get; }

        public Point HorizontalWallSecondSide1Start { get; }
        public Point HorizontalWallSecondSide1End { get; }
        public Point HorizontalWallSecondSide2Start { get; }
        public Point HorizontalWallSecondSide2End { get; }

        public Point VerticalWallSide1Start { get; }
        public Point VerticalWallSide1End { get; }
        public Point VerticalWallSide2Start { get; }
        public Point VerticalWallSide2End { get; }

        public CustomJoinPreviewData(CustomJoinTypeIdentity identity)
        {
            Identity = identity;

            CanvasTopLeft = new Point(Padding, Padding);

            HorizontalWallSide1Start = new Point(0, 0);
            HorizontalWallSide1End = new Point(CanvasWidth, 0);
            HorizontalWallSide2Start = new Point(WallThickness, WallThickness);
            HorizontalWallSide2End = new Point(CanvasWidth, WallThickness);
            HorizontalWallSide2StartVirtual = new Point(0, WallThickness);

            HorizontalWallSecondSide1Start = new Point(0, WallThickness);
            HorizontalWallSecondSide1End = new Point(0, SecondWallLength);
            HorizontalWallSecondSide2Start = new Point(WallThickness, WallThickness);
            HorizontalWallSecondSide2End = new Point(WallThickness, SecondWallLength);

            VerticalWallSide1Start = HorizontalWallSecondSide1Start;
            VerticalWallSide1End = HorizontalWallSecondSide1End;
            VerticalWallSide2Start = HorizontalWallSecondSide2Start;
            VerticalWallSide2End = HorizontalWallSecondSide2End;
        }

        /// <summary>
        /// The item's top-left after its rotated position is applied: TopCenter items go to the
        /// top of the wall, BottomCenter items so that their shape touches the bottom of the cell,
        /// and LJoinToPreviousCenter items are centred on the last drawn group. Other items keep the
        /// given point.
        /// </summary>
        public Point GetItemsTopLeftPoint(BeamItemOnGrid item, Point currentItemTopLeft, List<BeamItemOnGrid> items,
            int index, CustomJoinDrawInfo drawInfo)
        {
            switch (item.RotatedPosition)
            {
                case JoinItemRotatedPositionType.TopCenter:
                    return new Point(currentItemTopLeft.X, CanvasTopLeft.Y);

                case JoinItemRotatedPositionType.BottomCenter:
                    double shapeHeight = item.Round != null ? item.Round.Height + item.Round.Margin.Top : 0;
                    return new Point(currentItemTopLeft.X, CanvasTopLeft.Y + item.Height - shapeHeight);

                case JoinItemRotatedPositionType.LJoinToPreviousCenter:
                    if (drawInfo != null && drawInfo.HasDrawnGroup)
                    {
                        double itemWidth = item.Rotate90 ? item.Height : item.Width;
                        double centerX = (drawInfo.LastGroupStart.X + drawInfo.LastGroupEnd.X) / 2;
                        return new Point(centerX - itemWidth / 2, currentItemTopLeft.Y);
                    }
                    return currentItemTopLeft;

                default:
                    return currentItemTopLeft;
            }
        }

        /// <summary>
        /// Turning an item by 90° about its centre moves its corner; this moves the turned item back
        /// so that it starts at its top-left again.
        /// </summary>
        public Transform GetRotate90TranslateTransform(BeamItemOnGrid item)
        {
            return new TranslateTransform((item.Height - item.Width) / 2, (item.Width - item.Height) / 2);
        }
    }
}
