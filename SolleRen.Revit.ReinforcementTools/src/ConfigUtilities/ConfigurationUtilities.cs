/*
 * Converts a wall reinforcement configuration from its legacy blocks into the newer item lists,
 * changing the same object it receives. CovertFromOldConfig copies legacy edge bars into per-side
 * lists under WallEdgeBars.OpeningSettings. It then copies the side-difference flags, the
 * diagonals, the perimeter bars and the stirrup flags. Finally it merges the per-side edge lists
 * into WallEdgeBars.OpeningsSettings, with GetNewEdgeItem building each merged item and tagging
 * its side. The order of steps matters: the merge reads lists and flags filled by earlier steps.
 * RemoveOldConfig runs only when deleteOld is true, nulls those same sources, and so has to come
 * last.
 */
using System;
using SolleRen.Revit.FramingExtensions4D.Classes.Joins.CustomFramingJoins.Model;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Diagonal;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup;

namespace SolleRen.Revit.ReinforcementTools.ConfigUtilities;
/// <summary>
/// Has no fields. Every method reads and writes only the configuration passed to it, and
/// RemoveOldConfig and GetNewEdgeItem are reached only from CovertFromOldConfig.
/// </summary>
public static class ConfigurationUtilities
{
    /// <summary>
    /// Converts the legacy blocks of the configuration in place, with no return value. Legacy
    /// opening edge, diagonal and perimeter items go into the per-side WallEdgeBars and
    /// WallDiagBars settings. U and closed stirrup flags become items in
    /// WallUStirrups.OpeningSettings. The per-side opening edge lists are then merged into
    /// OpeningsSettings. A null configuration is left untouched.
    /// </summary>
    public static void CovertFromOldConfig(WallReinforcementConfiguration oldConfig, bool deleteOld = false)
    {
        // Any exception ends the conversion where it occurred, and nothing is reported to the
        // caller. Items added before that point stay in the configuration.
        try
        {
            // Past this check, WallEdgeBars, WallDiagBars and WallUStirrups are dereferenced
            // without their own null checks. If one of them is null, the exception goes to the
            // catch below and every later step is skipped.
            if (oldConfig is not null)
            {
                #region Convert to Opening Only  
                // Only the four opening edge-bar copies sit under this check. The flag copy, the
                // diagonals, the perimeter bars, the stirrups and the final merge all run even
                // when OpeningEdgeConfigBlock is null. A configuration holding only some legacy
                // blocks is therefore still converted in part.
                if (oldConfig.OpeningEdgeConfigBlock is not null)
                {
                    #region Edge Bars 

                    #region Top 
                    // Legacy items are copied only when the two lists differ in length. If the
                    // target already holds as many items as the legacy block, the side is skipped,
                    // so a second run over a converted configuration adds nothing here.
                    if (oldConfig.OpeningEdgeConfigBlock.OpeningTopEdgeBarSettings.Items.Count !=
                    oldConfig.WallEdgeBars.OpeningSettings.TopSettings.Items.Count)
                    {
                        // Example of the count rule: with 2 legacy items and 0 target items, both
                        // are appended. With 2 and 2, none are appended. With 2 and 1, both are
                        // appended and the target ends with three items, because the loop copies
                        // the whole legacy list and does not look at entries already present.
                        foreach (CustomItemInConfig item in oldConfig.OpeningEdgeConfigBlock.OpeningTopEdgeBarSettings.Items)
                        {
                            // The bar type is rebuilt from its Id and Name instead of being shared
                            // with the legacy item.
                            EdgeItemInConfig edgeItem = new()
                            {
                                Count = item.JoinItemDefinition.Count,

                                RebarBarType = new() { Id = item.JoinItemDefinition.RebarBarType.Id, Name = item.JoinItemDefinition.RebarBarType.Name },

                                AnchorageLength = item.JoinItemDefinition.AnchorageLength,
                                LShapeLegLength = item.JoinItemDefinition.LShapeLegLength,

                                
                                EdgeCover = item.JoinItemDefinition.EdgeCover,
                                InteriorCover = item.JoinItemDefinition.InteriorCover,
                                ExteriorCover = item.JoinItemDefinition.ExteriorCover,
                                EndCover = item.JoinItemDefinition.EndCover,
                            };

                            // Only the two listed rotated positions set LayerSide. Any other value
                            // leaves the LayerSide that EdgeItemInConfig starts with.
                            if (item.JoinItemDefinition.RotatedPosition == JoinItemRotatedPositionType.LiniaStrednia)
                                edgeItem.LayerSide = LayerSideName.Center;
                            else if (item.JoinItemDefinition.RotatedPosition == JoinItemRotatedPositionType.LiniaWewnetrzena)
                                edgeItem.LayerSide = LayerSideName.Internal;

                            // Items are appended in legacy order after whatever the Top list
                            // already holds, and the merge step later reads this list in that same
                            // order.
                            oldConfig.WallEdgeBars.OpeningSettings.TopSettings.Items.Add(edgeItem);
                        }
                    }
                    #endregion

                    #region Bottom 
                    // Bottom edge bars follow the same count rule as the top.
                    if (oldConfig.OpeningEdgeConfigBlock.OpeningBottomEdgeBarSettings.Items.Count !=
                  oldConfig.WallEdgeBars.OpeningSettings.BottomSettings.Items.Count)
                    {
                        // Builds each item the same way as the top loop. Count, bar type Id and
                        // Name, anchorage, L-leg length and the four covers are taken from
                        // JoinItemDefinition.
                        foreach (CustomItemInConfig item in oldConfig.OpeningEdgeConfigBlock.OpeningBottomEdgeBarSettings.Items)
                        {
                            // MinSearchDist, MaxSearchDist and BendBarsAtEdge are not set here, so
                            // they keep whatever values EdgeItemInConfig starts with.
                            // GetNewEdgeItem later carries those starting values into the merged
                            // list.
                            EdgeItemInConfig edgeItem = new()
                            {
                                Count = item.JoinItemDefinition.Count,

                                RebarBarType = new() { Id = item.JoinItemDefinition.RebarBarType.Id, Name = item.JoinItemDefinition.RebarBarType.Name },

                                AnchorageLength = item.JoinItemDefinition.AnchorageLength,
                                LShapeLegLength = item.JoinItemDefinition.LShapeLegLength,

                                EdgeCover = item.JoinItemDefinition.EdgeCover,
                                InteriorCover = item.JoinItemDefinition.InteriorCover,
                                ExteriorCover = item.JoinItemDefinition.ExteriorCover,
                                EndCover = item.JoinItemDefinition.EndCover,

                            };

                            // The RotatedPosition mapping is the same as in the top loop.
                            if (item.JoinItemDefinition.RotatedPosition == JoinItemRotatedPositionType.LiniaStrednia)
                                edgeItem.LayerSide = LayerSideName.Center;
                            else if (item.JoinItemDefinition.RotatedPosition == JoinItemRotatedPositionType.LiniaWewnetrzena)
                                edgeItem.LayerSide = LayerSideName.Internal;

                            // The merge reads the Bottom list only when NotAsTop is true.
                            // Otherwise items copied here never reach OpeningsSettings.
                            oldConfig.WallEdgeBars.OpeningSettings.BottomSettings.Items.Add(edgeItem);
                        }
                    }
                    #endregion

                    #region Left 
                    // Left edge bars follow the same count rule.
                    if (oldConfig.OpeningEdgeConfigBlock.OpeningLeftEdgeBarSettings.Items.Count !=
                   oldConfig.WallEdgeBars.OpeningSettings.LeftSettings.Items.Count)
                    {
                        // When NotAsLeft is false, the Left list stands for both sides and becomes
                        // the LeftAndRight items of the merged list.
                        foreach (CustomItemInConfig item in oldConfig.OpeningEdgeConfigBlock.OpeningLeftEdgeBarSettings.Items)
                        {
                            EdgeItemInConfig edgeItem = new()
                            {
                                Count = item.JoinItemDefinition.Count,

                                RebarBarType = new() { Id = item.JoinItemDefinition.RebarBarType.Id, Name = item.JoinItemDefinition.RebarBarType.Name },

                                AnchorageLength = item.JoinItemDefinition.AnchorageLength,
                                LShapeLegLength = item.JoinItemDefinition.LShapeLegLength,

                                EdgeCover = item.JoinItemDefinition.EdgeCover,
                                InteriorCover = item.JoinItemDefinition.InteriorCover,
                                ExteriorCover = item.JoinItemDefinition.ExteriorCover,
                                EndCover = item.JoinItemDefinition.EndCover,

                            };

                            if (item.JoinItemDefinition.RotatedPosition == JoinItemRotatedPositionType.LiniaStrednia)
                                edgeItem.LayerSide = LayerSideName.Center;
                            else if (item.JoinItemDefinition.RotatedPosition == JoinItemRotatedPositionType.LiniaWewnetrzena)
                                edgeItem.LayerSide = LayerSideName.Internal;

                            oldConfig.WallEdgeBars.OpeningSettings.LeftSettings.Items.Add(edgeItem);
                        }
                    }
                    #endregion

                    #region Right 
                    // Right edge bars follow the same count rule.
                    if (oldConfig.OpeningEdgeConfigBlock.OpeningRightEdgeBarSettings.Items.Count !=
                    oldConfig.WallEdgeBars.OpeningSettings.RightSettings.Items.Count)
                    {
                        // The Right list, like Bottom, reaches the merged list only when NotAsLeft
                        // is true.
                        foreach (CustomItemInConfig item in oldConfig.OpeningEdgeConfigBlock.OpeningRightEdgeBarSettings.Items)
                        {
                            EdgeItemInConfig edgeItem = new()
                            {
                                Count = item.JoinItemDefinition.Count,

                                RebarBarType = new() { Id = item.JoinItemDefinition.RebarBarType.Id, Name = item.JoinItemDefinition.RebarBarType.Name },

                                AnchorageLength = item.JoinItemDefinition.AnchorageLength,
                                LShapeLegLength = item.JoinItemDefinition.LShapeLegLength,

                                 EdgeCover = item.JoinItemDefinition.EdgeCover,
                                InteriorCover = item.JoinItemDefinition.InteriorCover,
                                ExteriorCover = item.JoinItemDefinition.ExteriorCover,
                                EndCover = item.JoinItemDefinition.EndCover,
                            };
                            if (item.JoinItemDefinition.RotatedPosition == JoinItemRotatedPositionType.LiniaStrednia)
                                edgeItem.LayerSide = LayerSideName.Center;
                            else if (item.JoinItemDefinition.RotatedPosition == JoinItemRotatedPositionType.LiniaWewnetrzena)
                                edgeItem.LayerSide = LayerSideName.Internal;

                            // Right items are appended after whatever the Right list already
                            // holds, in legacy order.
                            oldConfig.WallEdgeBars.OpeningSettings.RightSettings.Items.Add(edgeItem);
                        }
                    }
                    #endregion 
                    #endregion 
                }
                    // The NotAsTop and NotAsLeft flags are copied before the merge further down,
                    // because that merge decides between combined and separate sides from them.
                    if (oldConfig.OpeningEdgeDifferentFromAnotherSideConfigBlock is not null)
                    {
                        // These assignments overwrite any flags already in
                        // WallEdgeBars.OpeningSettings. When the legacy block is null, the
                        // existing flags stay as they are and decide the merge instead.
                        oldConfig.WallEdgeBars.OpeningSettings.NotAsTop = oldConfig.OpeningEdgeDifferentFromAnotherSideConfigBlock.NotAsTop;
                        oldConfig.WallEdgeBars.OpeningSettings.NotAsLeft = oldConfig.OpeningEdgeDifferentFromAnotherSideConfigBlock.NotAsLeft;

                    }

                    #region Diagonals 

                    #region Opening  

                    // Opening diagonals are copied only when the legacy block exists and its count
                    // differs from the target list.
                    if (oldConfig.OpeningDiagonalConfigBlock is not null && oldConfig.OpeningDiagonalConfigBlock.Items.Count !=
                    oldConfig.WallDiagBars.OpeningSettings.SideSettings.Items.Count)
                    {
                        // When the legacy diagonal block is present, WallDiagBars.OpeningSettings
                        // and its SideSettings must exist, because the count check above reads
                        // their Items. These items carry no side tag and are not touched by the
                        // later merge.
                        foreach (CustomItemInConfig customItem in oldConfig.OpeningDiagonalConfigBlock.Items)
                        {
                            // Diagonal items carry BarLength in place of the anchorage and L-leg
                            // lengths used by edge items.
                            DiagItemInConfig diagItem = new()
                            {
                                Count = customItem.JoinItemDefinition.Count,

                                RebarBarType = new() { Id = customItem.JoinItemDefinition.RebarBarType.Id, Name = customItem.JoinItemDefinition.RebarBarType.Name },

                                BarLength = customItem.JoinItemDefinition.BarLength,
                                EdgeCover = customItem.JoinItemDefinition.EdgeCover,
                                InteriorCover = customItem.JoinItemDefinition.InteriorCover,
                                ExteriorCover = customItem.JoinItemDefinition.ExteriorCover,
                                EndCover = customItem.JoinItemDefinition.EndCover,


                            };
                            // Same rotated-position mapping as for edge bars. Other values keep
                            // the default LayerSide.
                            if (customItem.JoinItemDefinition.RotatedPosition == JoinItemRotatedPositionType.LiniaStrednia)
                                diagItem.LayerSide = LayerSideName.Center;
                            else if (customItem.JoinItemDefinition.RotatedPosition == JoinItemRotatedPositionType.LiniaWewnetrzena)
                                diagItem.LayerSide = LayerSideName.Internal;

                            // Appended in legacy order. With a partly filled target, the whole
                            // legacy list is appended again, just as for the edge bars.
                            oldConfig.WallDiagBars.OpeningSettings.SideSettings.Items.Add(diagItem);
                        }
                    }
                    #endregion

                    #region Wall 

                    // Perimeter edge bars are copied under the same null and count rule into
                    // PerimeterSettings.
                    if (oldConfig.PerimEdgeConfigBlock is not null && oldConfig.PerimEdgeConfigBlock.Items.Count !=
                         oldConfig.WallEdgeBars.PerimeterSettings.SideSettings.Items.Count)
                    {
                        // Perimeter bars go into WallEdgeBars.PerimeterSettings, which the opening
                        // merge below does not read. They stay in this list as plain
                        // EdgeItemInConfig entries without a side.
                        foreach (CustomItemInConfig item in oldConfig.PerimEdgeConfigBlock.Items)
                        {
                            // Built like the opening edge items, so the search distances and
                            // BendBarsAtEdge are left at their starting values here too.
                            EdgeItemInConfig edgeItem = new()
                            {
                                Count = item.JoinItemDefinition.Count,
                                RebarBarType = new() { Id = item.JoinItemDefinition.RebarBarType.Id, Name = item.JoinItemDefinition.RebarBarType.Name },
                                AnchorageLength = item.JoinItemDefinition.AnchorageLength,
                                LShapeLegLength = item.JoinItemDefinition.LShapeLegLength,

                                EdgeCover = item.JoinItemDefinition.EdgeCover,
                                InteriorCover = item.JoinItemDefinition.InteriorCover,
                                ExteriorCover = item.JoinItemDefinition.ExteriorCover,
                                EndCover = item.JoinItemDefinition.EndCover,

                            };

                            if (item.JoinItemDefinition.RotatedPosition == JoinItemRotatedPositionType.LiniaStrednia)
                                edgeItem.LayerSide = LayerSideName.Center;
                            else if (item.JoinItemDefinition.RotatedPosition == JoinItemRotatedPositionType.LiniaWewnetrzena)
                                edgeItem.LayerSide = LayerSideName.Internal;

                            // Appended in legacy order after any existing perimeter items.
                            oldConfig.WallEdgeBars.PerimeterSettings.SideSettings.Items.Add(edgeItem);
                        }
                    }

                    // Perimeter diagonals are copied under the same null and count rule.
                    if (oldConfig.PerimDiagonalConfigBlock is not null && oldConfig.PerimDiagonalConfigBlock.Items.Count !=
                    oldConfig.WallDiagBars.PerimeterSettings.SideSettings.Items.Count)
                    {
                        // Perimeter diagonals follow the opening diagonal copy, using BarLength in
                        // place of the anchorage and L-leg lengths.
                        foreach (CustomItemInConfig customItem in oldConfig.PerimDiagonalConfigBlock.Items)
                        {
                            DiagItemInConfig diagItem = new()
                            {
                                Count = customItem.JoinItemDefinition.Count,
                                RebarBarType = new() { Id = customItem.JoinItemDefinition.RebarBarType.Id, Name = customItem.JoinItemDefinition.RebarBarType.Name },
                                BarLength = customItem.JoinItemDefinition.BarLength,

                                EdgeCover = customItem.JoinItemDefinition.EdgeCover,
                                InteriorCover = customItem.JoinItemDefinition.InteriorCover,
                                ExteriorCover = customItem.JoinItemDefinition.ExteriorCover,
                                EndCover = customItem.JoinItemDefinition.EndCover,


                            };
                            if (customItem.JoinItemDefinition.RotatedPosition == JoinItemRotatedPositionType.LiniaStrednia)
                                diagItem.LayerSide = LayerSideName.Center;
                            else if (customItem.JoinItemDefinition.RotatedPosition == JoinItemRotatedPositionType.LiniaWewnetrzena)
                                diagItem.LayerSide = LayerSideName.Internal;

                            // The target is WallDiagBars.PerimeterSettings.SideSettings, a
                            // separate list from the opening diagonal list filled above.
                            oldConfig.WallDiagBars.PerimeterSettings.SideSettings.Items.Add(diagItem);
                        }
                    }
                    #endregion
                    #endregion

                    #region uStirrups

                    #region UStirupps
                    // Stirrups are converted only when the legacy master switch
                    // CreateOpeningsUStirrups is on. The per-side flags are ignored otherwise.
                    if (oldConfig.WallUStirrups.OpeningUStirrupSettings is not null && oldConfig.WallUStirrups.OpeningUStirrupSettings.CreateOpeningsUStirrups)
                    {
                        // Each side has two independent flags: U stirrups and closed (O) stirrups.
                        bool top = oldConfig.WallUStirrups.OpeningUStirrupSettings.CreateTopOpeningUStirrups;
                        // Each closed-stirrup flag counts twice. A side gets an item when either
                        // its U flag or its closed flag is set, and the closed flag also helps
                        // pick the shape and fills CreateOShape.
                        bool topOs = oldConfig.WallUStirrups.OpeningUStirrupSettings.CreateTopOpeningOStirrups;

                        // The bottom flags are compared with the top flags to choose between one
                        // combined item and two separate ones.
                        bool bot = oldConfig.WallUStirrups.OpeningUStirrupSettings.CreateBottomOpeningUStirrups;
                        bool botOs = oldConfig.WallUStirrups.OpeningUStirrupSettings.CreateBottomOpeningOStirrups;

                        // The left and right flags play the same part in choosing between one
                        // LeftAndRight item and separate Left and Right items.
                        bool left = oldConfig.WallUStirrups.OpeningUStirrupSettings.CreateLeftOpeningUStirrups;
                        bool leftOs = oldConfig.WallUStirrups.OpeningUStirrupSettings.CreateLeftOpeningOStirrups;

                        bool right = oldConfig.WallUStirrups.OpeningUStirrupSettings.CreateRightOpeningUStirrups;
                        bool rightOs = oldConfig.WallUStirrups.OpeningUStirrupSettings.CreateRightOpeningOStirrups;

                        // Top and bottom collapse into one TopAndBottom item only when NotAsTop is
                        // false and both sides ask for the same U and closed flags. Example: top U
                        // on and bottom U off gives separate Top and Bottom items instead.
                        if (!oldConfig.WallUStirrups.OpeningUStirrupSettings.NotAsTop && top == bot && topOs == botOs)
                        {
                            // Neither U nor closed stirrups requested for the top means no item is
                            // added. The settings block must also be present, because its members
                            // are dereferenced directly.
                            if (oldConfig.WallUStirrups.OpeningUStirrupSettings.TopOpeningUStirrupSettings is not null && (top || topOs))
                            {
                                // Shape mapping: with the top U flag set the item uses
                                // AllClosedShape. With only the closed flag set it uses USShape.
                                // The closed flag itself is kept in CreateOShape.
                                BarShape shape = !top ? BarShape.USShape : BarShape.AllClosedShape;
                                // EqualOffsets is true only for DistanceOption.DistanceEqual. Any
                                // other option maps to false.
                                bool distByStep = oldConfig.WallUStirrups.OpeningUStirrupSettings.TopOpeningUStirrupSettings.UStirrupLength.DistOption == DistanceOption.DistanceEqual;


                                // The combined item is filled only from
                                // TopOpeningUStirrupSettings, and BottomOpeningUStirrupSettings is
                                // not read in this branch. Any bottom bar type, lengths or covers
                                // that differ from the top are therefore not carried over, even
                                // though the flags match. A null top block adds nothing for either
                                // side.
                                UStirrupItemInConfig uStirrupItem = new()
                                {
                                    WallEdge = PositionName.TopAndBottom,
                                    BarShape = shape,

                                    RebarBarType = oldConfig.WallUStirrups.OpeningUStirrupSettings.TopOpeningUStirrupSettings.RebarBar.RebarBarType,
                                    BarLength = oldConfig.WallUStirrups.OpeningUStirrupSettings.TopOpeningUStirrupSettings.UStirrupLength.ASegmentLength,


                                    EdgeCover = oldConfig.WallUStirrups.OpeningUStirrupSettings.TopOpeningUStirrupSettings.UStirrupCover.EdgeCover,
                                    InteriorCover = oldConfig.WallUStirrups.OpeningUStirrupSettings.TopOpeningUStirrupSettings.UStirrupCover.InternalCover,
                                    ExteriorCover = oldConfig.WallUStirrups.OpeningUStirrupSettings.TopOpeningUStirrupSettings.UStirrupCover.ExternalCover,


                                    Spacing = oldConfig.WallUStirrups.OpeningUStirrupSettings.TopOpeningUStirrupSettings.UStirrupLength.Step,
                                    EqualOffsets = distByStep,
                                    StartOffset = oldConfig.WallUStirrups.OpeningUStirrupSettings.TopOpeningUStirrupSettings.UStirrupLength.DistanceFromEdge,

                                    CreateOShape = topOs,
                                    RebarHookType = oldConfig.WallUStirrups.OpeningUStirrupSettings.TopOpeningUStirrupSettings.OStirrupHook.RebarHookType,
                                };

                                // All opening stirrup items, whatever their side, go into one list
                                // and are told apart by WallEdge.
                                oldConfig.WallUStirrups.OpeningSettings.SideSettings.Items.Add(uStirrupItem);
                            }

                        }
                        else
                        {
                            // Separate top item, built when the sides differ or NotAsTop is set.
                            if (oldConfig.WallUStirrups.OpeningUStirrupSettings.TopOpeningUStirrupSettings is not null && (top || topOs))
                            {
                                // Example: top true and topOs false give AllClosedShape with
                                // CreateOShape false. Top false and topOs true give USShape with
                                // CreateOShape true. Top and topOs both true give AllClosedShape
                                // with CreateOShape true.
                                BarShape shape = !top ? BarShape.USShape : BarShape.AllClosedShape;
                                // Example: a DistOption of DistanceEqual gives EqualOffsets true.
                                // Any other option gives false, and Spacing and StartOffset are
                                // copied in both cases.
                                bool distByStep = oldConfig.WallUStirrups.OpeningUStirrupSettings.TopOpeningUStirrupSettings.UStirrupLength.DistOption == DistanceOption.DistanceEqual;


                                // Field mapping: BarLength comes from ASegmentLength, Spacing from
                                // Step, and StartOffset from DistanceFromEdge. InteriorCover and
                                // ExteriorCover come from InternalCover and ExternalCover, and
                                // RebarHookType comes from OStirrupHook whatever the flags are.
                                // EndCover is not set. The bar type is assigned as read, not
                                // rebuilt from Id and Name.
                                UStirrupItemInConfig uStirrupItem = new()
                                {
                                    WallEdge = PositionName.Top,
                                    BarShape = shape,

                                    RebarBarType = oldConfig.WallUStirrups.OpeningUStirrupSettings.TopOpeningUStirrupSettings.RebarBar.RebarBarType,
                                    BarLength = oldConfig.WallUStirrups.OpeningUStirrupSettings.TopOpeningUStirrupSettings.UStirrupLength.ASegmentLength,

                                   
                                    EdgeCover = oldConfig.WallUStirrups.OpeningUStirrupSettings.TopOpeningUStirrupSettings.UStirrupCover.EdgeCover,
                                    InteriorCover = oldConfig.WallUStirrups.OpeningUStirrupSettings.TopOpeningUStirrupSettings.UStirrupCover.InternalCover,
                                    ExteriorCover = oldConfig.WallUStirrups.OpeningUStirrupSettings.TopOpeningUStirrupSettings.UStirrupCover.ExternalCover,

                                    Spacing = oldConfig.WallUStirrups.OpeningUStirrupSettings.TopOpeningUStirrupSettings.UStirrupLength.Step,
                                    EqualOffsets = distByStep,
                                    StartOffset = oldConfig.WallUStirrups.OpeningUStirrupSettings.TopOpeningUStirrupSettings.UStirrupLength.DistanceFromEdge,

                                    CreateOShape = topOs,
                                    RebarHookType = oldConfig.WallUStirrups.OpeningUStirrupSettings.TopOpeningUStirrupSettings.OStirrupHook.RebarHookType,
                                };

                                // Unlike the bar copies, no count check guards the stirrup
                                // additions. Every call with CreateOpeningsUStirrups on appends a
                                // new set to this list, even if an earlier call already added one.
                                oldConfig.WallUStirrups.OpeningSettings.SideSettings.Items.Add(uStirrupItem);
                            }
                            // Bottom item. It is built only in the separate-sides branch, since
                            // the combined branch already covers the bottom through TopAndBottom.
                            if (oldConfig.WallUStirrups.OpeningUStirrupSettings.BottomOpeningUStirrupSettings is not null && (bot || botOs))
                            {
                                // The bottom shape and closed flag come from bot and botOs, read
                                // independently of the top flags.
                                BarShape shape = !bot ? BarShape.USShape : BarShape.AllClosedShape;
                                bool distByStep = oldConfig.WallUStirrups.OpeningUStirrupSettings.BottomOpeningUStirrupSettings.UStirrupLength.DistOption == DistanceOption.DistanceEqual;


                                // Every field here comes from BottomOpeningUStirrupSettings. A
                                // null bottom block skips only this item, not the top item.
                                UStirrupItemInConfig uStirrupItem = new()
                                {
                                    WallEdge = PositionName.Bottom,
                                    BarShape = shape,

                                    RebarBarType = oldConfig.WallUStirrups.OpeningUStirrupSettings.BottomOpeningUStirrupSettings.RebarBar.RebarBarType,
                                    BarLength = oldConfig.WallUStirrups.OpeningUStirrupSettings.BottomOpeningUStirrupSettings.UStirrupLength.ASegmentLength,

                                   
                                    EdgeCover = oldConfig.WallUStirrups.OpeningUStirrupSettings.BottomOpeningUStirrupSettings.UStirrupCover.EdgeCover,
                                    InteriorCover = oldConfig.WallUStirrups.OpeningUStirrupSettings.BottomOpeningUStirrupSettings.UStirrupCover.InternalCover,
                                    ExteriorCover = oldConfig.WallUStirrups.OpeningUStirrupSettings.BottomOpeningUStirrupSettings.UStirrupCover.ExternalCover,

                                    Spacing = oldConfig.WallUStirrups.OpeningUStirrupSettings.BottomOpeningUStirrupSettings.UStirrupLength.Step,
                                    EqualOffsets = distByStep,
                                    StartOffset = oldConfig.WallUStirrups.OpeningUStirrupSettings.BottomOpeningUStirrupSettings.UStirrupLength.DistanceFromEdge,

                                    CreateOShape = botOs,
                                    RebarHookType = oldConfig.WallUStirrups.OpeningUStirrupSettings.BottomOpeningUStirrupSettings.OStirrupHook.RebarHookType,
                                };

                                // Bottom goes into the same list as the top item, after it.
                                oldConfig.WallUStirrups.OpeningSettings.SideSettings.Items.Add(uStirrupItem);
                            }
                        }

                        // Same rule as for top and bottom: one LeftAndRight item when NotAsLeft is
                        // false and the left and right flags match. Otherwise a Left item and a
                        // Right item are built separately.
                        if (!oldConfig.WallUStirrups.OpeningUStirrupSettings.NotAsLeft && left == right && leftOs == rightOs)
                        {
                            // Example: left and right U flags both on, both closed flags off and
                            // NotAsLeft false give one LeftAndRight item with AllClosedShape. That
                            // item is built from LeftOpeningUStirrupSettings alone, and
                            // RightOpeningUStirrupSettings is not read.
                            if (oldConfig.WallUStirrups.OpeningUStirrupSettings.LeftOpeningUStirrupSettings is not null && (left || leftOs))
                            {
                                BarShape shape = !left ? BarShape.USShape : BarShape.AllClosedShape;
                                bool distByStep = oldConfig.WallUStirrups.OpeningUStirrupSettings.LeftOpeningUStirrupSettings.UStirrupLength.DistOption == DistanceOption.DistanceEqual;


                                // If LeftOpeningUStirrupSettings is null, no LeftAndRight item is
                                // added, whatever the right settings hold.
                                UStirrupItemInConfig uStirrupItem = new()
                                {
                                    WallEdge = PositionName.LeftAndRight,
                                    BarShape = shape,

                                    RebarBarType = oldConfig.WallUStirrups.OpeningUStirrupSettings.LeftOpeningUStirrupSettings.RebarBar.RebarBarType,
                                    BarLength = oldConfig.WallUStirrups.OpeningUStirrupSettings.LeftOpeningUStirrupSettings.UStirrupLength.ASegmentLength,


                                   
                                    EdgeCover = oldConfig.WallUStirrups.OpeningUStirrupSettings.LeftOpeningUStirrupSettings.UStirrupCover.EdgeCover,
                                    InteriorCover = oldConfig.WallUStirrups.OpeningUStirrupSettings.LeftOpeningUStirrupSettings.UStirrupCover.InternalCover,
                                    ExteriorCover = oldConfig.WallUStirrups.OpeningUStirrupSettings.LeftOpeningUStirrupSettings.UStirrupCover.ExternalCover,


                                    Spacing = oldConfig.WallUStirrups.OpeningUStirrupSettings.LeftOpeningUStirrupSettings.UStirrupLength.Step,
                                    EqualOffsets = distByStep,
                                    StartOffset = oldConfig.WallUStirrups.OpeningUStirrupSettings.LeftOpeningUStirrupSettings.UStirrupLength.DistanceFromEdge,

                                    CreateOShape = leftOs,
                                    RebarHookType = oldConfig.WallUStirrups.OpeningUStirrupSettings.LeftOpeningUStirrupSettings.OStirrupHook.RebarHookType,
                                };

                                // Shares the list with the top and bottom items, and WallEdge is
                                // its only side marker.
                                oldConfig.WallUStirrups.OpeningSettings.SideSettings.Items.Add(uStirrupItem);
                            }



                        }
                        else
                        {
                            // Separate left item, built when the sides differ or NotAsLeft is set.
                            if (oldConfig.WallUStirrups.OpeningUStirrupSettings.LeftOpeningUStirrupSettings is not null && (left || leftOs))
                            {
                                // Example: left U on and right U off force this branch. A Left
                                // item is built, and a Right item is built only if rightOs is set.
                                // With both right flags off, no Right item is added.
                                BarShape shape = !left ? BarShape.USShape : BarShape.AllClosedShape;
                                bool distByStep = oldConfig.WallUStirrups.OpeningUStirrupSettings.LeftOpeningUStirrupSettings.UStirrupLength.DistOption == DistanceOption.DistanceEqual;


                                UStirrupItemInConfig uStirrupItem = new()
                                {
                                    WallEdge = PositionName.Left,
                                    BarShape = shape,

                                    RebarBarType = oldConfig.WallUStirrups.OpeningUStirrupSettings.LeftOpeningUStirrupSettings.RebarBar.RebarBarType,
                                    BarLength = oldConfig.WallUStirrups.OpeningUStirrupSettings.LeftOpeningUStirrupSettings.UStirrupLength.ASegmentLength,


                                    EdgeCover = oldConfig.WallUStirrups.OpeningUStirrupSettings.LeftOpeningUStirrupSettings.UStirrupCover.EdgeCover,
                                    InteriorCover = oldConfig.WallUStirrups.OpeningUStirrupSettings.LeftOpeningUStirrupSettings.UStirrupCover.InternalCover,
                                    ExteriorCover = oldConfig.WallUStirrups.OpeningUStirrupSettings.LeftOpeningUStirrupSettings.UStirrupCover.ExternalCover,

                                    Spacing = oldConfig.WallUStirrups.OpeningUStirrupSettings.LeftOpeningUStirrupSettings.UStirrupLength.Step,
                                    EqualOffsets = distByStep,
                                    StartOffset = oldConfig.WallUStirrups.OpeningUStirrupSettings.LeftOpeningUStirrupSettings.UStirrupLength.DistanceFromEdge,

                                    CreateOShape = leftOs,
                                    RebarHookType = oldConfig.WallUStirrups.OpeningUStirrupSettings.LeftOpeningUStirrupSettings.OStirrupHook.RebarHookType,
                                };

                                oldConfig.WallUStirrups.OpeningSettings.SideSettings.Items.Add(uStirrupItem);
                            }
                            // Right item. It exists only in the separate-sides branch.
                            if (oldConfig.WallUStirrups.OpeningUStirrupSettings.RightOpeningUStirrupSettings is not null && (right || rightOs))
                            {
                                // Right follows the same shape rule: right off and rightOs on give
                                // USShape with CreateOShape true.
                                BarShape shape = !right ? BarShape.USShape : BarShape.AllClosedShape;
                                bool distByStep = oldConfig.WallUStirrups.OpeningUStirrupSettings.RightOpeningUStirrupSettings.UStirrupLength.DistOption == DistanceOption.DistanceEqual;


                                // Every field here comes from RightOpeningUStirrupSettings, so
                                // right-side lengths and covers are kept only in this separate
                                // branch.
                                UStirrupItemInConfig uStirrupItem = new()
                                {
                                    WallEdge = PositionName.Right,
                                    BarShape = shape,

                                    RebarBarType = oldConfig.WallUStirrups.OpeningUStirrupSettings.RightOpeningUStirrupSettings.RebarBar.RebarBarType,
                                    BarLength = oldConfig.WallUStirrups.OpeningUStirrupSettings.RightOpeningUStirrupSettings.UStirrupLength.ASegmentLength,

                                    EdgeCover = oldConfig.WallUStirrups.OpeningUStirrupSettings.RightOpeningUStirrupSettings.UStirrupCover.EdgeCover,
                                    InteriorCover = oldConfig.WallUStirrups.OpeningUStirrupSettings.RightOpeningUStirrupSettings.UStirrupCover.InternalCover,
                                    ExteriorCover = oldConfig.WallUStirrups.OpeningUStirrupSettings.RightOpeningUStirrupSettings.UStirrupCover.ExternalCover,

                                    Spacing = oldConfig.WallUStirrups.OpeningUStirrupSettings.RightOpeningUStirrupSettings.UStirrupLength.Step,
                                    EqualOffsets = distByStep,
                                    StartOffset = oldConfig.WallUStirrups.OpeningUStirrupSettings.RightOpeningUStirrupSettings.UStirrupLength.DistanceFromEdge,

                                    CreateOShape = rightOs,
                                    RebarHookType = oldConfig.WallUStirrups.OpeningUStirrupSettings.RightOpeningUStirrupSettings.OStirrupHook.RebarHookType,
                                };

                                // The list order follows the code: the top or top-and-bottom item
                                // first, then bottom, then the left or left-and-right item, then
                                // right.
                                oldConfig.WallUStirrups.OpeningSettings.SideSettings.Items.Add(uStirrupItem);
                            }
                        }
                    }
                    #endregion
                    #endregion

                    #region EdgeBars 
                    // This block must run after the edge-bar copies above, because it reads the
                    // Top, Bottom, Left and Right lists those copies fill. It moves them from the
                    // per-side OpeningSettings into the single list in OpeningsSettings, where
                    // each item carries its side in WallEdge.
                    if (oldConfig.WallEdgeBars.OpeningSettings is not null)
                    {
                        #region Top And Bottom
                        // NotAsTop false means the bottom mirrors the top. Only the Top list is
                        // read and each item is tagged TopAndBottom, so the Bottom list is not
                        // consulted in this case.
                        if (!oldConfig.WallEdgeBars.OpeningSettings.NotAsTop)
                        {
                            // The earlier copy step used TopSettings without a check, so this
                            // guard matters only when that copy was skipped because
                            // OpeningEdgeConfigBlock was null.
                            if (oldConfig.WallEdgeBars.OpeningSettings.TopSettings is not null)
                            {
                                // Example: two Top items and three Bottom items with NotAsTop
                                // false give two TopAndBottom entries, and the three Bottom items
                                // are not carried over.
                                foreach (EdgeItemInConfig item in oldConfig.WallEdgeBars.OpeningSettings.TopSettings.Items)
                                {
                                    // GetNewEdgeItem builds a new object, so the per-side list
                                    // keeps its own entries. Only field values are passed along.
                                    ExtendEdgeItemInConfig edgeItem = GetNewEdgeItem(item, PositionName.TopAndBottom);


                                    // OpeningsSettings and its SideSettings are used without null
                                    // checks and are not cleared first. Each call appends the
                                    // whole per-side content again, so two calls with deleteOld
                                    // false leave every merged item twice.
                                    oldConfig.WallEdgeBars.OpeningsSettings.SideSettings.Items.Add(edgeItem);
                                }
                            }
                        }

                        else
                        {

                            // Bottom differs from top, so each list is copied with its own side.
                            if (oldConfig.WallEdgeBars.OpeningSettings.TopSettings is not null)
                            {
                                // Top items keep a plain Top tag when the bottom is set up
                                // differently.
                                foreach (EdgeItemInConfig item in oldConfig.WallEdgeBars.OpeningSettings.TopSettings.Items)
                                {
                                    ExtendEdgeItemInConfig edgeItem = GetNewEdgeItem(item, PositionName.Top);

                                    oldConfig.WallEdgeBars.OpeningsSettings.SideSettings.Items.Add(edgeItem);
                                }
                            }
                            // Bottom items follow the top ones in the merged list, in their
                            // per-side order.
                            if (oldConfig.WallEdgeBars.OpeningSettings.BottomSettings is not null)
                            {
                                foreach (EdgeItemInConfig item in oldConfig.WallEdgeBars.OpeningSettings.BottomSettings.Items)
                                {
                                    ExtendEdgeItemInConfig edgeItem = GetNewEdgeItem(item, PositionName.Bottom);

                                    oldConfig.WallEdgeBars.OpeningsSettings.SideSettings.Items.Add(edgeItem);
                                }
                            }

                        }
                        #endregion
                        #region Left And Right
                        // NotAsLeft false means the right side mirrors the left. Only the Left
                        // list is read and each item is tagged LeftAndRight.
                        if (!oldConfig.WallEdgeBars.OpeningSettings.NotAsLeft)
                        {
                            // As with TopSettings, this guard matters only when the left copy was
                            // skipped.
                            if (oldConfig.WallEdgeBars.OpeningSettings.LeftSettings is not null)
                            {
                                // Example: NotAsLeft false and one Left item give one LeftAndRight
                                // entry, whatever the Right list holds.
                                foreach (EdgeItemInConfig item in oldConfig.WallEdgeBars.OpeningSettings.LeftSettings.Items)
                                {
                                    ExtendEdgeItemInConfig edgeItem = GetNewEdgeItem(item, PositionName.LeftAndRight);

                                    oldConfig.WallEdgeBars.OpeningsSettings.SideSettings.Items.Add(edgeItem);
                                }
                            }
                        }

                        else
                        {

                            // Right differs from left, so each list is copied with its own side.
                            if (oldConfig.WallEdgeBars.OpeningSettings.LeftSettings is not null)
                            {
                                // Left items keep a plain Left tag when the right side is set up
                                // differently.
                                foreach (EdgeItemInConfig item in oldConfig.WallEdgeBars.OpeningSettings.LeftSettings.Items)
                                {
                                    ExtendEdgeItemInConfig edgeItem = GetNewEdgeItem(item, PositionName.Left);

                                    oldConfig.WallEdgeBars.OpeningsSettings.SideSettings.Items.Add(edgeItem);
                                }
                            }
                            // Right items come after the left ones, so the merged list ends up
                            // holding top-side entries, then bottom, left and right.
                            if (oldConfig.WallEdgeBars.OpeningSettings.RightSettings is not null)
                            {
                                foreach (EdgeItemInConfig item in oldConfig.WallEdgeBars.OpeningSettings.RightSettings.Items)
                                {
                                    ExtendEdgeItemInConfig edgeItem = GetNewEdgeItem(item, PositionName.Right);

                                    // Same append as the other sides, with no duplicate check.
                                    oldConfig.WallEdgeBars.OpeningsSettings.SideSettings.Items.Add(edgeItem);
                                }
                            }
                        } 
                        #endregion
                    } 
                    #endregion

                    // Removal must stay last. RemoveOldConfig nulls WallEdgeBars.OpeningSettings,
                    // which the edge-bar step above still reads.
                    if (deleteOld)
                        RemoveOldConfig(oldConfig);

                #endregion 
            }
        }
        catch (Exception e) 
        { 
        }
    }


    /// <summary>
    /// Clears every legacy block the conversion reads, so a later call finds nothing to convert. An
    /// exception stops the clearing partway through, and the blocks already nulled stay null.
    /// </summary>
    private static void RemoveOldConfig(WallReinforcementConfiguration config)
    {
        // The inner catch keeps an exception here from reaching the outer catch in
        // CovertFromOldConfig, and the conversion then returns normally.
        try
        {
            // The first five blocks are direct properties of the configuration. The last two are
            // reached through WallUStirrups and WallEdgeBars.
            config.OpeningEdgeConfigBlock = null;
            // With this block and OpeningSettings both gone, a later conversion neither copies nor
            // reads the side-difference flags.
            config.OpeningEdgeDifferentFromAnotherSideConfigBlock = null;
            config.OpeningDiagonalConfigBlock = null;
            config.PerimEdgeConfigBlock = null;
            config.PerimDiagonalConfigBlock = null;
            // WallUStirrups must be non-null here. Otherwise the exception leaves
            // WallEdgeBars.OpeningSettings in place.
            config.WallUStirrups.OpeningUStirrupSettings = null;
            // After this, a later call on the same configuration skips the merge through its null
            // check, and the copy and stirrup steps find their sources null. A repeated call
            // therefore adds nothing.
            config.WallEdgeBars.OpeningSettings = null;
        }
        catch (Exception e) { }
    }
    /// <summary>
    /// Builds a merged-list item from a per-side item. The side is given by the caller, and the
    /// other fields are copied one to one, including the search distances and BendBarsAtEdge.
    /// </summary>
    private static ExtendEdgeItemInConfig GetNewEdgeItem(EdgeItemInConfig oldItem, PositionName side)
    {
        // The side comes from the caller and every other field comes from oldItem. RebarBarType is
        // assigned as read, not rebuilt from Id and Name as the legacy copy does. Example: a Left
        // item with Count 3 becomes an ExtendEdgeItemInConfig with Count 3 and WallEdge Left, or
        // LeftAndRight when NotAsLeft is false.
        return new ExtendEdgeItemInConfig()
        {
            Count = oldItem.Count,
            MinSearchDist = oldItem.MinSearchDist,
            MaxSearchDist = oldItem.MaxSearchDist,
            RebarBarType = oldItem.RebarBarType,
            WallEdge = side,

            AnchorageLength = oldItem.AnchorageLength,
            LShapeLegLength = oldItem.LShapeLegLength,
            LayerSide = oldItem.LayerSide,

            EdgeCover = oldItem.EdgeCover,
            InteriorCover = oldItem.InteriorCover,
            ExteriorCover = oldItem.ExteriorCover,
            EndCover = oldItem.EndCover,

            BendBarsAtEdge = oldItem.BendBarsAtEdge,
        };
    }
}
