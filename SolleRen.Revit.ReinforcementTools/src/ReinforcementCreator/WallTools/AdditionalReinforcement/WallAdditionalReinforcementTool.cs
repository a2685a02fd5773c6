/*
 * Creates additional wall reinforcement from the side settings of a configuration. For each item,
 * every part of the chosen layer gets its curves computed inside a rolled-back sub-transaction,
 * and the curves are then turned into Rebar elements. Each group is placed either as one rebar
 * with a spaced layout or as separate bars, depending on the AdditionalSet setting. Created groups
 * are collected with their owners and assigned to the numbering partition. All state is held in
 * static fields, so CreateRebar must run first to set the document, wall and layer. It also resets
 * the result lists on each call.
 */
using Ac.Mui;

using SolleRen.Geometry;
using SolleRen.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Additional;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;
using SolleRen.Revit.ReinforcementTools.Services;
using SolleRen.Utilities;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

using System;
using System.Collections.Generic;
using System.Linq;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.WallTools.AdditionalReinforcement
{
    public class WallAdditionalReinforcementTool
    {
        //parameters
        private static Document _doc;
        /// <summary>
        /// The wall host and its layer info are set once per CreateRebar call and shared by every
        /// helper below.
        /// </summary>
        private static Element _wall;
        private static HostObjectLayerConfigVM _layerInfo;

        //rebar params
        private static NumberingSchema _rebarNrSchema = null;
        private static RebarStyle _rebarStyle = RebarStyle.StirrupTie;
        private static RebarBarType _rebarBarType = null;
        private static RebarHookOrientation _rebarHookOrient = RebarHookOrientation.Right;
        /// <summary>
        /// The straight and L-shape path reads start and end hooks as standard hook types. Other
        /// shapes read them as stirrup hook types. _oShapeHookType is used on both ends of the
        /// U-shape main curves.
        /// </summary>
        private static RebarHookType _oShapeHookType = null, _startHookType = null, _endHookType = null;

        //temp data
        private static LayerSideName _layerSide;
        /// <summary>
        /// These values are overwritten for every part in the loop. The rebar created after the
        /// loop therefore uses the values of the last part processed.
        /// </summary>
        private static XYZ _layoutDirection, _horWallDirect, _verWallDirect;
        //common
        private static string _partitionName;
        /// <summary>
        /// Each inner list is one created group; RebarOwners gets a matching entry at the same
        /// point, so the two lists grow in step.
        /// </summary>
        private static List<List<Rebar>> _additionalRebar;
        public static List<List<OwnerProperty>> RebarOwners { get; private set; }

        /// <summary>
        /// Returns null only when the user cancels over a missing bar type. A Failed result from
        /// GetAdditionalRebar still falls through and returns the (possibly empty) list.
        /// </summary>
        public static List<List<Rebar>> CreateRebar(
            UIDocument uiDoc,
            Element wall,
            WallAdditionalReinfConfiguration config,
            HostObjectLayerConfigVM layerInfo,
            CommonSettings commonSettings,
            bool partialUpdate = false)
        {
            //collect parameters
            _doc = uiDoc.Document;
            _wall = wall;
            _layerInfo = layerInfo;
            _rebarNrSchema = NumberingSchema.GetNumberingSchema(_doc, NumberingSchemaTypes.StructuralNumberingSchemas.Rebar);

            //common params
            _partitionName = commonSettings.Partition;
            _additionalRebar = [];
            RebarOwners = [];
            if (GetAdditionalRebar(config.AdditionalBarSettings.SideSettings.Items, commonSettings, OwnerProperty.AdditionalBar, partialUpdate)
                    == Result.Cancelled)
            {
                return null;
            }

            // Constraint and view settings are applied after all groups exist, so they cover every
            // bar created by every config item.
            RebarCreator.SetPrefferedConstraintToHostFaceAll(_additionalRebar);

            //solid in 3d and unobscured
            if (commonSettings.IsSolidInView)
            {
                RebarCreator.SetSolidIn3DViewRebar(uiDoc.ActiveView, _additionalRebar);
            }

            if (commonSettings.IsUnobscured)
            {
                RebarCreator.SetUnobscuredInViewRebar(uiDoc.ActiveView, _additionalRebar);
            }

            return _additionalRebar;
        }

        private static Result GetAdditionalRebar(
            List<AdditionalBarItemInConfig> configItems,
            CommonSettings commonSettings,
            OwnerProperty owner,
            bool partialUpdate = false)
        {
            // Items are processed only when the list is non-empty. With a partial update, the
            // update view model must also request additional rebar; otherwise Failed is returned
            // and nothing is created.
            if ((configItems.Count != 0 && !partialUpdate) || (configItems.Count != 0
                && partialUpdate && WallReinforcementCreator.PartialUpdateVM.UpdateAdditionalRebar))
            {
                foreach (AdditionalBarItemInConfig config in configItems)
                {
                    // An item with zero count and zero spacing defines no bars and is skipped.
                    if (config.Count == 0 && config.Spacing.IsZero())
                    {
                        continue;
                    }

                    _rebarBarType = RebarCreator.GetRebarBarType(_doc, config.RebarBarType);
                    // If the bar type cannot be resolved and the user does not cancel the warning,
                    // break stops the whole item loop. The remaining items are skipped, yet the
                    // method still returns Succeeded.
                    if (_rebarBarType is null)
                    {
                        if (MessageGenerator.ShowRebarTypeWarningCancel(owner.ToString()) != TaskDialogResult.Cancel)
                        {
                            break;
                        }
                        else
                        {
                            return Result.Cancelled;
                        }
                    }

                    //hook orientation
                    if (config.BarShape == BarShape.Straight || config.BarShape == BarShape.LShape)
                    {
                        _rebarStyle = RebarStyle.Standard;
                        _startHookType = RebarCreator.GetRebarStandartHookType(_doc, config.StartRebarHookType);
                        _endHookType = RebarCreator.GetRebarStandartHookType(_doc, config.EndRebarHookType);
                    }
                    else
                    {
                        _rebarStyle = RebarStyle.StirrupTie;
                        _oShapeHookType = RebarCreator.GetRebarStirrupHookType(_doc, config.RebarHookType);
                        _startHookType = RebarCreator.GetRebarStirrupHookType(_doc, config.StartRebarHookType);
                        _endHookType = RebarCreator.GetRebarStirrupHookType(_doc, config.EndRebarHookType);
                    }
                    // Backward layout gives Left hooks, any other direction gives Right. For
                    // straight bars, AdjustStraightBarHookOrientation may override this per set.
                    _rebarHookOrient = config.LayoutDirection == LayoutDirection.Backward
                        ? RebarHookOrientation.Left
                        : RebarHookOrientation.Right;

                    // A fixed-number layout is chosen only when several bars are requested without
                    // a spacing, e.g. Count 3 and Spacing 0. Count 3 with Spacing 0.2 keeps the
                    // spacing layout.
                    bool useFixedNumber = config.Count > 1 && config.Spacing.IsZero();

                    // One entry per wall part. Inside each entry are sets, and each set is a list
                    // of bars, each bar being its list of curves.
                    List<List<List<List<Curve>>>> allCurves = [];
                    List<List<List<List<Curve>>>> allCurvesForUShapeMain = [];
                    // Curves are computed inside a sub-transaction that is rolled back, so
                    // document changes made while collecting them, such as removing inserts, are
                    // undone before any rebar is created.
                    using (SubTransaction subTransaction = new(_doc))
                    {
                        subTransaction.Start();

                        // Straight and L bars take the exterior side only when ExteriorCover is
                        // non-zero, otherwise the interior side. All other shapes always use the
                        // exterior side.
                        if (config.BarShape == BarShape.Straight || config.BarShape == BarShape.LShape)
                        {
                            _layerSide = config.ExteriorCover != 0
                                ? LayerSideName.External
                                : LayerSideName.Internal;
                        }
                        else
                        {
                            _layerSide = LayerSideName.External;
                        }

                        if (commonSettings.RemoveInserts)
                        {
                            CurveShapeGenerator.GetElementWithoutInserts(_wall);
                        }

                        foreach (Element part in CurveShapeGenerator.GetPartsByLayer(_doc, _wall, _layerInfo))
                        {
                            WallDataCollector dataCollector = new(
                                part,
                                _layerInfo,
                                _layerSide);
                            _horWallDirect = dataCollector.HorizontalDirection;
                            _verWallDirect = dataCollector.VerticalDirection;

                            // Bars along the top or bottom edge are laid out along the wall's
                            // horizontal direction. Other edges use the vertical direction, and
                            // both are reversed for Backward layout.
                            if (config.WallEdge == PositionName.Top
                                || config.WallEdge == PositionName.Bottom
                                || config.WallEdge == PositionName.TopAndBottom)
                            {
                                _layoutDirection = config.LayoutDirection == LayoutDirection.Backward
                                    ? dataCollector.HorizontalDirection.Negate()
                                    : dataCollector.HorizontalDirection;
                            }
                            else
                            {
                                _layoutDirection = config.LayoutDirection == LayoutDirection.Backward
                                    ? dataCollector.VerticalDirection.Negate()
                                    : dataCollector.VerticalDirection;
                            }

                            var curveGetter = new AdditionalBarsCurvesCreator(
                                dataCollector,
                                config,
                                _rebarBarType,
                                commonSettings);

                            //get curves
                            var curves = curveGetter.GetAdditionalMultipleCurves();
                            // The main U-shape curves are kept apart because they are created with
                            // the closed-shape hook on both ends.
                            allCurves.Add(curves.curves);
                            allCurvesForUShapeMain.Add(curves.curvesForUShapeMain);
                        }
                        subTransaction.RollBack();
                    }

                    //create rebar 
                    if (commonSettings.AdditionalSet)
                    {
                        // With AdditionalSet, groups may become one rebar with a layout. Straight
                        // bars alone get their hook orientation adjusted per set.
                        if (allCurves.Any())
                        {
                            foreach (List<List<List<Curve>>> rebarCurveList in allCurves)
                            {
                                if (config.BarShape == BarShape.UShape)
                                {
                                    GetRebarGroup(rebarCurveList, owner, _startHookType, _endHookType, false, useFixedNumber);
                                }
                                else
                                {
                                    GetRebarGroup(
                                    rebarCurveList,
                                    owner,
                                    _startHookType,
                                    _endHookType,
                                    config.BarShape == BarShape.Straight,
                                    useFixedNumber);
                                }
                            }
                        }

                        // The U-shape main curves never get hook adjustment and are created after
                        // the other curves of the same item.
                        if (allCurvesForUShapeMain.Any())
                        {
                            foreach (List<List<List<Curve>>> rebarCurveList in allCurvesForUShapeMain)
                            {
                                GetRebarGroup(
                                    rebarCurveList,
                                    owner,
                                    _oShapeHookType,
                                    _oShapeHookType,
                                    false,
                                    useFixedNumber);
                            }
                        }
                    }
                    else
                    {
                        // Without AdditionalSet, every bar is created on its own and no layout is
                        // applied.
                        if (allCurves.Any())
                        {
                            foreach (List<List<List<Curve>>> rebarCurveList in allCurves)
                            {
                                if (config.BarShape == BarShape.UShape)
                                {
                                    GetRebar(rebarCurveList, owner, _startHookType, _endHookType);
                                }
                                else
                                {
                                    GetRebar(
                                    rebarCurveList,
                                    owner,
                                    _startHookType,
                                    _endHookType,
                                    config.BarShape == BarShape.Straight);
                                }
                            }
                        }

                        if (allCurvesForUShapeMain.Any())
                        {
                            foreach (List<List<List<Curve>>> rebarCurveList in allCurvesForUShapeMain)
                            {
                                GetRebar(
                                    rebarCurveList,
                                    owner,
                                    _oShapeHookType,
                                    _oShapeHookType);
                            }
                        }
                    }
                }
                return Result.Succeeded;
            }
            return Result.Failed;
        }

        /// <summary>
        /// Builds one group per curve list and adds it to the results with its owner only if at
        /// least one bar was created.
        /// </summary>
        private static void GetRebarGroup(
            List<List<List<Curve>>> rebarCurvesList,
            OwnerProperty owner,
            RebarHookType startHookType, RebarHookType endHookType,
            bool checkHookOrient = false,
            bool useFixedNumber = false)
        {
            string partitionMsg = Localization.GetString("labelInvalidName", "Invalid name");

            List<Rebar> barSetForCurrentSide = [];

            (List<int> groupCounts, List<double> aboveRebarDistance) = GetCurvesGroupData(rebarCurvesList);
            RebarCreator.CheckForExistingRebarInElement(_wall, rebarCurvesList, _rebarBarType, groupCounts, aboveRebarDistance);

            for (int curveSetNr = 0; curveSetNr < rebarCurvesList.Count; curveSetNr++)
            {
                // Hook orientation is recomputed from the first curve of the first bar in the set;
                // any failure keeps the current orientation.
                if (checkHookOrient)
                {
                    try { AdjustStraightBarHookOrientation(rebarCurvesList[curveSetNr][0][0]); } catch (Exception) { }
                }

                // Sets whose bars are not spaced along the layout direction are created bar by bar
                // from all their curves.
                if (!CanUseSet(rebarCurvesList[curveSetNr]))
                {
                    //single without set
                    var rebarData = new RebarCreatorData(
                        _wall,
                        rebarCurvesList[curveSetNr],
                        _rebarStyle,
                        _rebarBarType,
                        startHookType, endHookType,
                        _rebarHookOrient, _rebarHookOrient,
                        0, 0);

                    barSetForCurrentSide.AddRange(
                        GetRebar(rebarData, partitionMsg));
                }
                else
                {
                    //use set
                    var rebarData = new RebarCreatorData(
                        _wall,
                        rebarCurvesList[curveSetNr].FirstOrDefault(),
                        _rebarStyle,
                        _rebarBarType,
                        startHookType, endHookType,
                        _rebarHookOrient, _rebarHookOrient,
                        0, 0);

                    // Only the first bar's curves are used; the other bars of the set are
                    // reproduced by the layout set below.
                    var singleRebar = RebarCreator.CreateSingleRebar(_doc, rebarData, _layoutDirection);
                    if (singleRebar is not null)
                    {
                        // Count and spacing come from GetCurvesGroupData. For example, 4 bars 0.5
                        // apart give a layout of 4 at 0.5, and that layout becomes fixed-number
                        // when no spacing was configured.
                        if (groupCounts[curveSetNr] > 1)
                        {
                            RebarCreator.SetLayoutNumberWithSpacing(
                                singleRebar,
                                groupCounts[curveSetNr],
                                aboveRebarDistance[curveSetNr],
                                true);

                            if (useFixedNumber)
                            {
                                RebarCreator.ChangeLayoutNrWithSpToFixedNumber(singleRebar, true);
                            }
                        }

                        ISet<ElementId> partitionIds = new HashSet<ElementId>();
                        partitionIds.Add(singleRebar.Id);

                        // The rebar joins the partition only when a non-blank partition name
                        // passes the schema's validity check.
                        if (!string.IsNullOrWhiteSpace(_partitionName)
                            && NumberingSchema.IsValidPartitionName(_partitionName, out partitionMsg))
                        {
                            _rebarNrSchema.AssignElementsToSequence(partitionIds, _partitionName);
                        }

                        barSetForCurrentSide.Add(singleRebar);
                    }
                }
            }

            if (barSetForCurrentSide.Count != 0)
            {
                RebarOwners.Add(RebarCreator.SetRebarOwner(barSetForCurrentSide, owner));
                _additionalRebar.Add(barSetForCurrentSide);
            }
        }

        /// <summary>
        /// Each curve set is created as separate bars, so every group count passed to the
        /// existing-rebar check is 1.
        /// </summary>
        private static void GetRebar(
            List<List<List<Curve>>> rebarCurvesList,
            OwnerProperty owner,
            RebarHookType startHookType, RebarHookType endHookType,
            bool checkHookOrient = false)
        {
            string partitionMsg = Localization.GetString("labelInvalidName", "Invalid name");

            List<Rebar> barSetForCurrentSide = [];

            List<int> groupCounts = [];
            rebarCurvesList.ForEach(x => groupCounts.Add(1));
            RebarCreator.CheckForExistingRebarInElement(_wall, rebarCurvesList, _rebarBarType, groupCounts);

            for (int curveSetNr = 0; curveSetNr < rebarCurvesList.Count; curveSetNr++)
            {
                if (checkHookOrient)
                {
                    try { AdjustStraightBarHookOrientation(rebarCurvesList[curveSetNr][0][0]); } catch (Exception) { }
                }

                var rebarData = new RebarCreatorData(
                        _wall,
                        rebarCurvesList[curveSetNr],
                        _rebarStyle,
                        _rebarBarType,
                        startHookType, endHookType,
                        _rebarHookOrient, _rebarHookOrient,
                        0, 0);

                barSetForCurrentSide.AddRange(
                    GetRebar(rebarData, partitionMsg));
            }

            if (barSetForCurrentSide.Count != 0)
            {
                RebarOwners.Add(RebarCreator.SetRebarOwner(barSetForCurrentSide, owner));
                _additionalRebar.Add(barSetForCurrentSide);
            }
        }

        /// <summary>
        /// Creates the rebar for one data object and assigns every bar it returns to the partition
        /// under the same name check as the layout path.
        /// </summary>
        private static List<Rebar> GetRebar(
            RebarCreatorData rebarData,
            string partitionMsg)
        {
            var result = RebarCreator.CreateRebar(_doc, rebarData, _layoutDirection);

            ISet<ElementId> partitionIds = new HashSet<ElementId>();
            foreach (Rebar rebar in result)
            {
                partitionIds.Add(rebar.Id);
            }

            if (!string.IsNullOrWhiteSpace(_partitionName)
                && NumberingSchema.IsValidPartitionName(_partitionName, out partitionMsg))
            {
                _rebarNrSchema.AssignElementsToSequence(partitionIds, _partitionName);
            }

            return result;
        }

        /// <summary>
        /// For each set, returns the bar count and the distance between the first curves of its
        /// first two bars, rounded to 7 decimals. A set with a single bar gets distance 0.
        /// </summary>
        private static (List<int>, List<double>) GetCurvesGroupData(
            List<List<List<Curve>>> curvesGroups)
        {
            List<int> groupCounts = [];
            List<double> aboveRbDist = [];
            foreach (List<List<Curve>> curvesGroup in curvesGroups)
            {
                groupCounts.Add(curvesGroup.Count);

                if (curvesGroup.Count == 1)
                {
                    aboveRbDist.Add(0);
                    continue;
                }

                double dist = Math.Round(curvesGroup[0][0].GetDistanceBetweenParallelLines(curvesGroup[1][0]), 7);
                aboveRbDist.Add(dist);
            }

            return (groupCounts, aboveRbDist);
        }

        /// <summary>
        /// A set qualifies only with at least two bars and when the vector between the end points
        /// of their first curves matches _layoutDirection by IsVectorsEqualAnySide.
        /// </summary>
        private static bool CanUseSet(List<List<Curve>> barGroupCurves)
        {
            return barGroupCurves.Count > 1 && VectorUtils.GetVector(barGroupCurves[0][0].GetEndPoint(1), barGroupCurves[1][0].GetEndPoint(1)).IsVectorsEqualAnySide(_layoutDirection);
        }

        /// <summary>
        /// The chosen side flips with three conditions: Internal versus External side, bar pointing
        /// along -vertical or +horizontal, and layout along +horizontal or +vertical. For example,
        /// External with the bar along +horizontal and the layout along +horizontal gives Left,
        /// while the same on the Internal side gives Right.
        /// </summary>
        private static void AdjustStraightBarHookOrientation(Curve barCurve)
        {
            try
            {
                var rebarCurveForCheck = barCurve.GetVectorOfCurve();
                if (_layerSide == LayerSideName.External)
                {
                    if (rebarCurveForCheck.IsVectorsEqual(_verWallDirect.Negate())
                || rebarCurveForCheck.IsVectorsEqual(_horWallDirect))
                    {
                        _rebarHookOrient = _layoutDirection.IsVectorsEqual(_horWallDirect)
                            || _layoutDirection.IsVectorsEqual(_verWallDirect)
                            ? RebarHookOrientation.Left
                            : RebarHookOrientation.Right;
                    }
                    else
                    {
                        _rebarHookOrient = _layoutDirection.IsVectorsEqual(_horWallDirect)
                            || _layoutDirection.IsVectorsEqual(_verWallDirect)
                            ? RebarHookOrientation.Right
                            : RebarHookOrientation.Left;
                    }
                }
                else
                {
                    if (rebarCurveForCheck.IsVectorsEqual(_verWallDirect.Negate())
                || rebarCurveForCheck.IsVectorsEqual(_horWallDirect))
                    {
                        _rebarHookOrient = _layoutDirection.IsVectorsEqual(_horWallDirect)
                            || _layoutDirection.IsVectorsEqual(_verWallDirect)
                            ? RebarHookOrientation.Right
                            : RebarHookOrientation.Left;
                    }
                    else
                    {
                        _rebarHookOrient = _layoutDirection.IsVectorsEqual(_horWallDirect)
                            || _layoutDirection.IsVectorsEqual(_verWallDirect)
                            ? RebarHookOrientation.Left
                            : RebarHookOrientation.Right;
                    }
                }
            }
            catch (Exception) { }
        }
    }
}
