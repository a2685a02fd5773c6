/*
 * Turns a list of bar configuration items into flat grid entries for drawing. Each configuration
 * item becomes a group of entries, one per unit of its Count, all sharing one new GUID. Each entry
 * gets a fixed-size red circle and a rotated position taken from the item's layer side. Groups of
 * exactly two are then repositioned by their index.
 */
using SolleRen.Revit.FramingExtensions4D.Classes.Joins.CustomFramingJoins.Model;
using SolleRen.Revit.FramingExtensions4D.Classes.Joins.CustomFramingJoins.ViewModel;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;


namespace SolleRen.Revit.ReinforcementTools.Forms.DrawTools
{
    public class BeamsGeneratorRebar
    {
        /// <summary>
        /// Returns an empty list for a null or empty input. If an exception is thrown, the entries
        /// built so far are returned and the exception is swallowed.
        /// </summary>
        internal List<BeamItemOnGrid> Generate(List<BarItemInConfigBaseVM> items)
        {
            var rebars = new List<BeamItemOnGrid>();
            try
            {



                if (items != null && items.Any())
                {
                    double densitySpacing = 1;
                    

                    foreach (var item in items)
                    {
                        // One GUID per configuration item ties its entries together as one group.
                        // It is created before the loop, so an item with Count zero or less uses
                        // no GUID and adds no entries.
                        var groupId = Guid.NewGuid().ToString();

                        for (int i = 0; i < item.Count; i++)
                        {
                            double spacing = 0;

                            JoinItemAllignType allignType = JoinItemAllignType.None;
                            JoinItemRotatedPositionType rotatedPosition = JoinItemRotatedPositionType.None;
                            // Center maps to BottomCenter and Internal maps to TopCenter. Any
                            // other layer side keeps None.
                            if (item.LayerSide == LayerSideName.Center)
                            {
                                rotatedPosition = JoinItemRotatedPositionType.BottomCenter;
                            }
                            else if(item.LayerSide == LayerSideName.Internal)
                            {
                                rotatedPosition = JoinItemRotatedPositionType.TopCenter;
                            }
                            // IndexInGroup and TotalCountInGroup record where this entry sits in
                            // its group. For example, an item with Count 3 and layer side Center
                            // gives indices 0, 1 and 2, each BottomCenter with a total of 3.
                            var rebarJoin = new BeamItemOnGrid()
                            {
                                Round = new Ellipse
                                {
                                    Width = 40,
                                    Height = 40,
                                    Fill = Brushes.Red,
                                    Margin = new Thickness
                                    {
                                        Left = 20,
                                        Top = 20,
                                        Right = 20,
                                        Bottom = 20
                                    }
                                },
                                Width = 50,
                                Height = 200,
                                Spacing = spacing* densitySpacing,
                                GroupUid = groupId,
                                RotatedPosition = rotatedPosition,
                                AllignType = allignType,
                                IndexInGroup = i,
                                TotalCountInGroup = item.Count
                            };
                            // A pair of bars ignores the layer-side position. With Count 2, index
                            // 0 gets None and index 1 gets TopCenter. Both branches add the entry,
                            // so every entry is kept.
                            if(rebarJoin.TotalCountInGroup == 2)
                            {
                                if(i== 0)
                                {
                                    rebarJoin.RotatedPosition = JoinItemRotatedPositionType.None;
                                }
                                else
                                {
                                    rebarJoin.RotatedPosition = JoinItemRotatedPositionType.TopCenter;
                                }
                                rebars.Add(rebarJoin);
                            }
                            else
                            {
                                rebars.Add(rebarJoin);
                            }
                        }
                    }
                }
            }
            catch
            {

            }
            return rebars;
        }
    }
}
