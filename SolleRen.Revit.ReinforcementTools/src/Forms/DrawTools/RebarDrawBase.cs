/*
 * Lays out bar items from a configuration list on a WPF canvas as a join preview. DrawBeams turns
 * the configuration into grid items and walks them in order. For each item it works out a top-left
 * point from the previous item, the group state, `_previewData` and two join calculators. It then
 * attaches the item's `Round` element with a transform built by `GetRenderTransform`, which
 * combines a translation, the rotation from `GetRotateTransfrom` and offsets for corner positions.
 * `_previewData` is assigned only by derived code such as RebarDrawTool, which must set it before
 * calling DrawBeams.
 */
using SolleRen.Revit.FramingExtensions4D.Classes.BeamItems;
using SolleRen.Revit.FramingExtensions4D.Classes.Framing.CustomJoins;
using SolleRen.Revit.FramingExtensions4D.Classes.Joins.CustomFramingJoins.Model;
using SolleRen.Revit.FramingExtensions4D.Classes.Joins.CustomFramingJoins.ViewModel;
using GLOBAL_STATE = SolleRen.Revit.FramingExtensions4D.GLOBAL_STATE;

using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SolleRen.Revit.FramingExtensions4D.Classes.Joins.CustomFramingJoins.View;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Common;
using SolleRen.Utilities;
using SolleRen.Wpf.Styles.Utilities;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Windows.Media.Color;
using Point = System.Windows.Point;

namespace SolleRen.Revit.ReinforcementTools.Forms.DrawTools;

public class RebarDrawBase
{
    /// <summary>
    /// Target for every element drawn here and in derived classes.
    /// </summary>
    protected Canvas canvas;
    /// <summary>
    /// Preview geometry read by DrawBeams and GetRotateTransfrom; a derived class replaces it on
    /// each redraw.
    /// </summary>
    protected CustomJoinPreviewData _previewData;

    public RebarDrawBase(Canvas canvas)
    {
        this.canvas = canvas;
    }

    protected void DrawBeams(List<BarItemInConfigBaseVM> itemsInConfig)
    {
        BeamsGeneratorRebar generator = new BeamsGeneratorRebar();
        List<BeamItemOnGrid> items = new List<BeamItemOnGrid>();
        // If generation throws, `items` stays empty and the loop below draws nothing.
        try
        {
            items = generator.Generate(itemsInConfig);
        }
        catch { }

        // Passed to GetRenderTransform as the reference point, so every item is translated by its
        // top-left minus (10, 10). For example, (110, 60) gives a shift of (100, 50).
        var basePadding = new Point(10, 10);

        // `itemTopLeftPointBase` is the slot just right of the last item, `lastItemTopLeftPoint`
        // is the last item's own position, and `previousTopLeftPoint` is where the last
        // non-horizontal group started.
        var itemTopLeftPointBase = _previewData.CanvasTopLeft;
        var lastItemTopLeftPoint = _previewData.CanvasTopLeft;
        var previousTopLeftPoint = _previewData.CanvasTopLeft;

        // Start point of the current group, reported to OnGroupDrawEnd when the group's last item
        // is placed.
        var previousGroupDrawEndTopLeftPoint = _previewData.CanvasTopLeft;

        CustomJoinYRotatedJoinToPreviousDrawCalculator customJoinYRotatedJoinToPreviousDrawCalculator =
            new CustomJoinYRotatedJoinToPreviousDrawCalculator();
        CustomJoinDrawInfo customJoinDrawInfo = new CustomJoinDrawInfo();

        int index = 0;
        foreach (var item in items)
        {
            Point currentItemTopLeft;

            // The first item of a group starts beside the previous item; later items in the group
            // start from the previous item's position.
            if (item.IndexInGroup == 0)
                currentItemTopLeft = itemTopLeftPointBase;
            else
                currentItemTopLeft = lastItemTopLeftPoint;

            // Called for every item, not only at group starts, before the item is positioned.
            customJoinYRotatedJoinToPreviousDrawCalculator.OnNewGroupStart(item);

            // Alignment overrides the default: vertical items go back to the start of the last
            // non-horizontal group, and horizontal items continue to the right.
            if (item.AllignType == JoinItemAllignType.Vertical)
                currentItemTopLeft = previousTopLeftPoint;
            else if (item.AllignType == JoinItemAllignType.Horizontal)
                currentItemTopLeft = itemTopLeftPointBase;

            // The final position depends on the whole list and this index, plus what
            // customJoinDrawInfo has gathered from earlier groups.
            currentItemTopLeft = _previewData.GetItemsTopLeftPoint(item, currentItemTopLeft, items, index,
                customJoinDrawInfo);

            // May adjust the Y coordinate in place for Y-rotated joins to the previous item.
            customJoinYRotatedJoinToPreviousDrawCalculator.OnYTranslationCalculated(item, ref currentItemTopLeft);

            item.Round.RenderTransform = GetRenderTransform(currentItemTopLeft, basePadding, item);
            canvas.Children.Add(item.Round);

            customJoinYRotatedJoinToPreviousDrawCalculator.OnNewGroupEnd(item, currentItemTopLeft);

            // After a group's last item, Y returns to the canvas top so the next group starts on
            // the top row. For example, an item at (300, 140) with width 40 makes the next base
            // (340, CanvasTopLeft.Y).
            if (item.IndexInGroup == item.TotalCountInGroup - 1)
                currentItemTopLeft =
                    new Point(currentItemTopLeft.X, _previewData.CanvasTopLeft.Y);

            itemTopLeftPointBase = new Point(currentItemTopLeft.X + item.GetWidth(), currentItemTopLeft.Y);

            lastItemTopLeftPoint = currentItemTopLeft;

            if (item.IndexInGroup == 0)
            {
                previousGroupDrawEndTopLeftPoint = currentItemTopLeft;

                // Horizontal groups do not move the anchor that vertical items return to.
                if (item.AllignType != JoinItemAllignType.Horizontal)
                    previousTopLeftPoint = currentItemTopLeft;
            }

            if (item.IndexInGroup == item.TotalCountInGroup - 1)
                customJoinDrawInfo.OnGroupDrawEnd(previousGroupDrawEndTopLeftPoint, itemTopLeftPointBase, item);

            index++;
        }
    }

    /// <summary>
    /// Children apply in order: the translation first, then a rotation whose center is given in
    /// canvas coordinates, then any corner shift.
    /// </summary>
    protected Transform GetRenderTransform(Point currentItemTopLeft, Point defaultItemsTopLeftPoint,
        BeamItemOnGrid item)

    {
        TransformGroup render = new TransformGroup();

        Transform translateTransform = new TranslateTransform(currentItemTopLeft.X - defaultItemsTopLeftPoint.X,
            currentItemTopLeft.Y - defaultItemsTopLeftPoint.Y);

        render.Children.Add(translateTransform);

        Transform rotateTransfrom = GetRotateTransfrom(currentItemTopLeft, item);

        render.Children.Add(rotateTransfrom);

        // For unrotated corner items, Round is shifted down inside the item height. With Height
        // 100, Round.Height 20 and Margin.Top 4, it moves to the bottom (100-20-4 = 76), or to the
        // middle for YRotatedJoinToPrevious (50-10-2 = 38).
        if (!item.Rotate90)
        {
            if (item.RotatedPosition == JoinItemRotatedPositionType.OutsideCorner
                || item.RotatedPosition == JoinItemRotatedPositionType.InteriorCorner
                || item.RotatedPosition == JoinItemRotatedPositionType.LJoinToPreviousCenter
                || item.RotatedPosition == JoinItemRotatedPositionType.YRotatedJoinToPrevious
                || (JoinItemRotatedPositionTypeUtils.IsPositionNearConnectedWall(item.RotatedPosition) &&
                !JoinItemRotatedPositionTypeUtils.IsInternalOutsideForDrawReasons(item.RotatedPosition)))
            {
                // LJoinToPreviousCenter and near-connected-wall positions get no shift, only the
                // scale.
                if (item.RotatedPosition != JoinItemRotatedPositionType.LJoinToPreviousCenter
                    && !JoinItemRotatedPositionTypeUtils.IsPositionNearConnectedWall(item.RotatedPosition))
                {
                    if (item.RotatedPosition == JoinItemRotatedPositionType.YRotatedJoinToPrevious)
                    {
                        render.Children.Add(new TranslateTransform(0,
                            item.Height / 2 - item.Round.Height / 2 - item.Round.Margin.Top / 2));
                    }
                    else
                    {
                        render.Children.Add(new TranslateTransform(0,
                            item.Height - item.Round.Height - item.Round.Margin.Top));
                    }
                }

                // A scale of (1, 1) leaves the geometry unchanged.
                render.Children.Add(new ScaleTransform(1, 1, currentItemTopLeft.X, currentItemTopLeft.Y));
            }
        }

        return render;
    }

    /// <summary>
    /// Returns an empty group when neither Rotate90 nor Rotate180 is set.
    /// </summary>
    private Transform GetRotateTransfrom(Point currentItemTopLeft, BeamItemOnGrid item)
    {
        TransformGroup rotateRender = new TransformGroup();
        RotateTransform rotateTransform = new RotateTransform()
        {
            CenterX = currentItemTopLeft.X + item.Width / 2,
            CenterY = currentItemTopLeft.Y + item.Height / 2,
        };

        // Rotate90 together with Rotate180 gives -90; otherwise 90. The preview data adds a
        // translation after the rotation.
        if (item.Rotate90)
        {
            if (item.Rotate180)
                rotateTransform.Angle = -90;
            else
                rotateTransform.Angle = 90;

            rotateRender.Children.Add(rotateTransform);
            rotateRender.Children.Add(_previewData.GetRotate90TranslateTransform(item));

            if (GLOBAL_STATE.IsSteelTool() && JoinItemRotatedPositionTypeUtils.IsPositionNearConnectedWall(item.RotatedPosition))
            {
                rotateTransform.Angle = -rotateTransform.Angle;
            }
        }
        else if (item.Rotate180)
        {
            rotateTransform.Angle = 180;
            rotateRender.Children.Add(rotateTransform);
        }

        // In the steel tool, near-wall Rotate90 items are negated twice, which restores the angle
        // set above. A Rotate180 item becomes -180, which looks the same as 180. Unrotated items
        // are unaffected because their transform is never added.
        if (GLOBAL_STATE.IsSteelTool() && JoinItemRotatedPositionTypeUtils.IsPositionNearConnectedWall(item.RotatedPosition))
        {
            FlipRotateTransformsAngle(rotateTransform);
        }

        return rotateRender;
    }

    /// <summary>
    /// Negates the angle, then negates it again for near-wall T-like joins, so in that case it ends
    /// unchanged.
    /// </summary>
    private static void FlipRotated90Stud(BeamItemOnGrid item, CustomJoinTypeIdentity identity,
       RotateTransform rotateTransform)
    {

        FlipRotateTransformsAngle(rotateTransform);

        if (JoinItemRotatedPositionTypeUtils.IsPositionNearConnectedWall(item.RotatedPosition) && identity.IsLikeT())
        {
            FlipRotateTransformsAngle(rotateTransform);
        }
    }

    public static void FlipRotateTransformsAngle(RotateTransform rotateTransform)
    {
        rotateTransform.Angle = -rotateTransform.Angle;
    }

    /// <summary>
    /// Swaps 0 and 180 using a tolerant comparison and leaves other angles as they are. The
    /// transform is added to the group only if the caller has not already applied it.
    /// </summary>
    private static void FlipStandartStud(RotateTransform rotateTransform, bool isRotateTransformApplied,
        TransformGroup t)
    {
        if (DoubleUtilities.IsDoublesEqual(rotateTransform.Angle, 0d))
            rotateTransform.Angle = 180;
        else if (DoubleUtilities.IsDoublesEqual(rotateTransform.Angle, 180d))
            rotateTransform.Angle = 0;

        if (!isRotateTransformApplied)
            t.Children.Add(rotateTransform);
    }

    /// <summary>
    /// Positions the text at absolute canvas coordinates through the Canvas attached properties.
    /// </summary>
    protected void AddText(Point point, string text, Color color, int fontSize)
    {
        TextBlock textBlock = new TextBlock();
        textBlock.Text = text;
        textBlock.FontSize = fontSize;
        textBlock.FontWeight = FontWeights.Bold;
        textBlock.Foreground = ColorUtils.SolidColorBrushFromColor(color);

        Canvas.SetLeft(textBlock, point.X);
        Canvas.SetTop(textBlock, point.Y);

        canvas.Children.Add(textBlock);
    }
}
