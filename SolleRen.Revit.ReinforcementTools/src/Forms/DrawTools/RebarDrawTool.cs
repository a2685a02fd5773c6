/*
 * Redraws the rebar join preview on a canvas each time the configuration changes. It clears the
 * canvas, builds fresh preview geometry for one join identity, draws the wall outlines, and lets
 * the base class place the bar items. It may then label the wall faces. Finally it sets a single
 * render transform on the whole canvas that halves its size and mirrors or flips it according to
 * placement direction and floor/roof mode.
 */
using SolleRen.Revit.FramingExtensions4D;
using SolleRen.Revit.FramingExtensions4D.Classes.BeamItems;
using static SolleRen.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig.Config;
using SolleRen.Revit.FramingExtensions4D.Classes.Framing.CustomJoins;
using SolleRen.Revit.FramingExtensions4D.Classes.Joins.CustomFramingJoins.Model;
using SolleRen.Revit.FramingExtensions4D.Classes.Joins.CustomFramingJoins.View;
using SolleRen.Revit.FramingExtensions4D.FramingJoins.JoinTypes;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Common;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CustomFramingJoins = SolleRen.Revit.FramingExtensions4D.Classes.Joins.CustomFramingJoins;
using Line = System.Windows.Shapes.Line;
using Colors = System.Windows.Media.Colors;

namespace SolleRen.Revit.ReinforcementTools.Forms.DrawTools
{
    public class RebarDrawTool : RebarDrawBase
    {
        /// <summary>
        /// Set once when the tool is created, so IsWoodTool is read only then, and every join-type
        /// branch below tests this same connection type.
        /// </summary>
        private CustomJoinTypeIdentity _identity =
            new(WallJoinType.CornersOrButtLeftOutside, GLOBAL_STATE.IsWoodTool(), ConfigurationType.CwBottomPlates);

        public RebarDrawTool(Canvas canvas) : base(canvas)
        {
            this.canvas = canvas;

        }

        /// <summary>
        /// `_previewData` must be rebuilt before DrawHorizontalWall and DrawBeams, because both
        /// read it.
        /// </summary>
        public void CustomJoinChanged(List<BarItemInConfigBaseVM> itemsInConfig)
        {
            // Clears the previous preview so repeated calls do not stack drawings.
            canvas.Children.Clear();

            _previewData = new CustomJoinPreviewData(_identity);

            DrawHorizontalWall(_previewData);

            DrawBeams(itemsInConfig);

            var joinType = _identity.ConnectionType;

            // Together with IsButtLJoin, this decides whether the face labels are drawn.
            bool isCornerOrVJoinOrTLeftJoin = joinType.IsLJoin() || joinType.IsVJoin();

            double scaleFactor = 1d / 2;

            TransformGroup renderTransform = new TransformGroup();

            renderTransform.Children.Add(new ScaleTransform(scaleFactor, scaleFactor));

            // Right-to-left placement mirrors horizontally around the origin and then shifts 600
            // right to bring the content back into view. For example, x = 100 becomes -50 and then
            // 550. The vertical offset is 205 for floor/roof and 55 otherwise.
            if (_identity.IsPlacementFromRightToLeft())
            {
                TransformGroup render = new TransformGroup();
                render.Children.Add(new ScaleTransform(-scaleFactor, scaleFactor));

                if (GLOBAL_STATE.IsFloorRoof())
                {
                    render.Children.Add(new TranslateTransform(600, 205));
                }
                else
                {
                    render.Children.Add(new TranslateTransform(600, 55));
                }

                renderTransform = render;
            }
            else
            {
                // Left-to-right placement keeps the half scale and only shifts the drawing down.
                if (GLOBAL_STATE.IsFloorRoof())
                {
                    renderTransform.Children.Add(new TranslateTransform(0, 205));
                }
                else
                {
                    renderTransform.Children.Add(new TranslateTransform(0, 55));
                }
            }

            // Joins that are neither L, V nor butt-L get an "I" label 40 above wall side 1 and an
            // "E" label 10 below side 2, each 200 right of that side's start.
            if (!isCornerOrVJoinOrTLeftJoin && !joinType.IsButtLJoin())
            {
                AddTextH(
                    new Point(_previewData.HorizontalWallSide1Start.X + 200, _previewData.HorizontalWallSide1Start.Y - 40),
                    "I",
                    Colors.Red, 70);

                AddTextH(
                    new Point(_previewData.HorizontalWallSide2Start.X + 200, _previewData.HorizontalWallSide2Start.Y + 10),
                    "E",
                    Colors.Red, 70);
            }

            // Floor/roof mode discards the transform built above and flips vertically instead. For
            // example, y = 100 becomes -50 and then 155 after the shift of 205. Right-to-left
            // placement also keeps the horizontal mirror.
            if (GLOBAL_STATE.IsFloorRoof())
            {
                TransformGroup render = new TransformGroup();

                if (_identity.IsPlacementFromRightToLeft())
                {
                    render.Children.Add(new ScaleTransform(-scaleFactor, -scaleFactor));
                    render.Children.Add(new TranslateTransform(600, 205));
                }
                else
                {
                    render.Children.Add(new ScaleTransform(scaleFactor, -scaleFactor));
                    render.Children.Add(new TranslateTransform(0, 205));
                }

                renderTransform = render;

            }

            // One transform on the canvas moves the walls, items and labels together.
            canvas.RenderTransform = renderTransform;
        }

        /// <summary>
        /// Same as AddText, except the block is rotated 90 degrees clockwise about its top-left
        /// corner.
        /// </summary>
        protected void AddTextH(Point point, string text, Color color, int fontSize)
        {
            TextBlock textBlock = new TextBlock();
            textBlock.Text = text;
            textBlock.FontSize = fontSize;
            textBlock.FontWeight = FontWeights.Bold;
            textBlock.Foreground = SolleRen.Wpf.Styles.Utilities.ColorUtils.SolidColorBrushFromColor(color);

            Canvas.SetLeft(textBlock, point.X);
            Canvas.SetTop(textBlock, point.Y);
            textBlock.RenderTransform = new RotateTransform(90);
            canvas.Children.Add(textBlock);
        }

        /// <summary>
        /// Draws the first wall as two faces joined at their start by a line to the virtual side-2
        /// start. It then draws the second wall as two faces closed across their ends. All lines
        /// are black and 2 units thick.
        /// </summary>
        private void DrawHorizontalWall(CustomJoinPreviewData previewData)
        {
            Line wallSide1 = new Line
            {
                X1 = previewData.HorizontalWallSide1Start.X,
                Y1 = previewData.HorizontalWallSide1Start.Y,
                X2 = previewData.HorizontalWallSide1End.X,
                Y2 = previewData.HorizontalWallSide1End.Y,
                StrokeThickness = 2,
                Stroke = Brushes.Black
            };

            Line wallSide2 = new Line
            {
                X1 = previewData.HorizontalWallSide2Start.X,
                Y1 = previewData.HorizontalWallSide2Start.Y,
                X2 = previewData.HorizontalWallSide2End.X,
                Y2 = previewData.HorizontalWallSide2End.Y,
                StrokeThickness = 2,
                Stroke = Brushes.Black
            };

            Line vWallSide1 = new Line
            {
                X1 = previewData.HorizontalWallSide1Start.X,
                Y1 = previewData.HorizontalWallSide1Start.Y,
                X2 = previewData.HorizontalWallSide2StartVirtual.X,
                Y2 = previewData.HorizontalWallSide2StartVirtual.Y,
                StrokeThickness = 2,
                Stroke = Brushes.Black
            };

            canvas.Children.Add(wallSide1);
            canvas.Children.Add(wallSide2);
            canvas.Children.Add(vWallSide1);

            Line vWallSide2 = new Line
            {
                X1 = previewData.HorizontalWallSecondSide1Start.X,
                Y1 = previewData.HorizontalWallSecondSide1Start.Y,
                X2 = previewData.HorizontalWallSecondSide1End.X,
                Y2 = previewData.HorizontalWallSecondSide1End.Y,
                StrokeThickness = 2,
                Stroke = Brushes.Black
            };

            Line vWallSide4 = new Line
            {
                X1 = previewData.HorizontalWallSecondSide2Start.X,
                Y1 = previewData.HorizontalWallSecondSide2Start.Y,
                X2 = previewData.HorizontalWallSecondSide2End.X,
                Y2 = previewData.HorizontalWallSecondSide2End.Y,
                StrokeThickness = 2,
                Stroke = Brushes.Black
            };

            // Closes the second wall by joining the ends of its two faces.
            Line third = new Line
            {
                X1 = previewData.HorizontalWallSecondSide1End.X,
                Y1 = previewData.HorizontalWallSecondSide1End.Y,
                X2 = previewData.HorizontalWallSecondSide2End.X,
                Y2 = previewData.HorizontalWallSecondSide2End.Y,
                StrokeThickness = 2,
                Stroke = Brushes.Black
            };

            canvas.Children.Add(vWallSide2);
            canvas.Children.Add(vWallSide4);
            canvas.Children.Add(third);
        }

        /// <summary>
        /// Draws the two faces of the vertical wall from the preview's vertical coordinates,
        /// without closing lines.
        /// </summary>
        private void DrawVerticalWall(CustomJoinPreviewData previewData)
        {
            Line wallSide1 = new Line
            {
                X1 = previewData.VerticalWallSide1Start.X,
                Y1 = previewData.VerticalWallSide1Start.Y,
                X2 = previewData.VerticalWallSide1End.X,
                Y2 = previewData.VerticalWallSide1End.Y,
                StrokeThickness = 2,
                Stroke = Brushes.Black
            };

            Line wallSide2 = new Line
            {
                X1 = previewData.VerticalWallSide2Start.X,
                Y1 = previewData.VerticalWallSide2Start.Y,
                X2 = previewData.VerticalWallSide2End.X,
                Y2 = previewData.VerticalWallSide2End.Y,
                StrokeThickness = 2,
                Stroke = Brushes.Black
            };

            canvas.Children.Add(wallSide1);
            canvas.Children.Add(wallSide2);
        }
    }
}
