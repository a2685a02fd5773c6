/*
 * Generates rebar for a wall at its L-shaped and T-shaped connections, driven by a connection
 * configuration. CreateRebar loads the document, wall, layer data, rebar numbering schema and
 * partition into static fields, then runs GetConnectionRebar for five configured groups in a fixed
 * order: L outer, B outer, L inner, B inner and T connection. For each printable item, bar curves
 * are computed inside a subtransaction that is rolled back. The curves then become either one
 * rebar set per curve group (GetRebarGroup) or separate rebars (GetRebar). Each non-empty result
 * is appended to _connectionRebar, and its owner list is added to RebarOwners at the same index.
 */
using Ac.Mui;
using SolleRen.Geometry;
using SolleRen.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Connections;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;
using SolleRen.Revit.ReinforcementTools.Services;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI.Selection;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.WallTools.Connections
{
    /// <summary>
    /// Provides tools for creating and managing reinforcement rebars within wall structures, including handling of 
    /// connections, inserts, and layout directions. 
    /// This class encapsulates various helper functionalities for efficient generation of rebar meshes and groups 
    /// tailored for walls in BIM projects.
    /// </summary>
    public class WallConnectionReinforcementTool
    {
        /// <summary>
        /// Static state shared by every method here; CreateRebar replaces the document, wall, layer
        /// and numbering values on each call.
        /// </summary>
        private static Document _doc;
        private static Element _wall;
        private static HostObjectLayerConfigVM _layerInfo;
        private static NumberingSchema _rebarNrSchema = null;
        private static RebarStyle _rebarStyle = RebarStyle.StirrupTie;
        /// <summary>
        /// Set for each config item in GetConnectionRebar and read by GetRebar and GetRebarGroup,
        /// so it holds the bar type of the item being built.
        /// </summary>
        private static RebarBarType _rebarBarType = null;
        private static RebarHookOrientation _rebarHookOrient = RebarHookOrientation.Right;

        private static XYZ _verDirection;
        /// <summary>
        /// Either the wall's vertical direction or its negation, chosen per item and passed to
        /// every rebar creation call for that item.
        /// </summary>
        private static XYZ _layoutDirection;
        private static string _partitionName;
        /// <summary>
        /// Filled in step with _connectionRebar, so entry i holds the owners for rebar list i.
        /// </summary>
        public static List<List<OwnerProperty>> RebarOwners { get; private set; }

        private static List<List<Rebar>> _connectionRebar;

        public static List<List<Rebar>> CreateRebar(UIDocument uiDoc, Element wall,
            WallConnectionsConfiguration config, HostObjectLayerConfigVM layerInfo, CommonSettings commonSettings, 
            bool partialUpdate = false)
        {
            _doc = uiDoc.Document;
            _wall = wall;
            _layerInfo = layerInfo;
            _rebarNrSchema = NumberingSchema.GetNumberingSchema(_doc, NumberingSchemaTypes.StructuralNumberingSchemas.Rebar);
            _partitionName = commonSettings.Partition;

            // Reset on each call so the returned list holds only the rebar made by this run.
            _connectionRebar = new List<List<Rebar>>();
            RebarOwners = new List<List<OwnerProperty>>();

            // Only Cancelled stops the run and makes CreateRebar return null. Failed, from an
            // empty group or one not chosen for a partial update, just moves on to the next group.
            if (GetConnectionRebar(config.LConnectionSettings.LOuter.Items, commonSettings, OwnerProperty.LOuter, partialUpdate) == Result.Cancelled) return null;
            if (GetConnectionRebar(config.LConnectionSettings.BOuter.Items, commonSettings, OwnerProperty.BOuter, partialUpdate) == Result.Cancelled) return null;
            if (GetConnectionRebar(config.LConnectionSettings.LInner.Items, commonSettings, OwnerProperty.LInner, partialUpdate) == Result.Cancelled) return null;
            if (GetConnectionRebar(config.LConnectionSettings.BInner.Items, commonSettings, OwnerProperty.BInner, partialUpdate) == Result.Cancelled) return null;
            if (GetConnectionRebar(config.TConnectionSettings.SideSettings.Items, commonSettings, OwnerProperty.TConnection, partialUpdate) == Result.Cancelled) return null;


            // Runs once after all five groups, over every collected rebar list.
            RebarCreator.SetPrefferedConstraintToHostFaceAll(_connectionRebar);
            if (commonSettings.IsSolidInView) RebarCreator.SetSolidIn3DViewRebar(uiDoc.ActiveView, _connectionRebar);
            if (commonSettings.IsUnobscured) RebarCreator.SetUnobscuredInViewRebar(uiDoc.ActiveView, _connectionRebar);
            return _connectionRebar;
        }

        private static Result GetConnectionRebar(List<LConnectionItemInConfig> configItems, CommonSettings commonSettings, OwnerProperty owner,
            bool partialUpdate = false)
        {

            #region PartialUpdate logic

            bool isLConnection = owner == OwnerProperty.LOuter || owner == OwnerProperty.BOuter ||
                                 owner == OwnerProperty.LInner || owner == OwnerProperty.BInner;

            // With a partial update, a group is rebuilt only if its kind is flagged. For example,
            // when only UpdateLConnectionRebar is set, the four L groups run and the T connection
            // group returns Failed.
            bool update = partialUpdate &&
                          (WallReinforcementCreator.PartialUpdateVM.UpdateTConnectionRebar &&
                           owner == OwnerProperty.TConnection || 
                           WallReinforcementCreator.PartialUpdateVM.UpdateLConnectionRebar &&
                           isLConnection);
            #endregion
            // Without a partial update, any non-empty group is processed. With one, the group must
            // also pass the update check above.
            if ((configItems.Count != 0 && !partialUpdate) || configItems.Count != 0 & update)
            {
                foreach (var item in configItems)
                {
                    // Rows marked NotPrinted, Bar1 or Bar2 produce no rebar here.
                    if (item.RowPos == RowPosition.NotPrinted
                        || item.RowPos == RowPosition.Bar1
                        || item.RowPos == RowPosition.Bar2) continue;
                    
                    _rebarBarType = RebarCreator.GetRebarBarType(_doc, item.RebarBarType);
                    if (_rebarBarType == null)
                    {
                        // If the user does not cancel, the loop breaks: the remaining items of
                        // this group are skipped and the group still reports Succeeded. Choosing
                        // Cancel aborts the whole run.
                        if (MessageGenerator.ShowRebarTypeWarningCancel(owner.ToString()) != TaskDialogResult.Cancel)
                        {
                            break;
                        }

                        return Result.Cancelled;
                    }

                    List<List<List<Curve>>> rebarCurvesList = null;

                    // The collectors and curve creator run inside a subtransaction that is rolled
                    // back, so only the computed curves survive. Any model changes made while
                    // gathering geometry are discarded.
                    using (SubTransaction sub = new SubTransaction(_doc))
                    {
                        sub.Start();

                        // Outer L, outer B and T connection bars use the external layer side; the
                        // inner groups use the internal side.
                        var sideName = owner == OwnerProperty.LOuter || owner == OwnerProperty.BOuter || owner == OwnerProperty.TConnection
                            ? LayerSideName.External
                            : LayerSideName.Internal;
                        
                        var wallDataCollector = new WallDataCollector(_wall, _layerInfo, sideName, commonSettings.RemoveInserts);
                        _verDirection = wallDataCollector.VerticalDirection;
                        // A Vertical layout direction flips the collector's vertical direction;
                        // any other value keeps it as is.
                        _layoutDirection = item.LayoutDirection == LayoutDirection.Vertical ? _verDirection.Negate() : _verDirection;

                        var connectionFactory = new ConnectionFactory(_wall, _layerInfo, wallDataCollector, 
                            owner, item.MaxSearchDist, commonSettings.RemoveInserts);

                        var rebarCurveCreator = new ConnectionCurvesCreator(wallDataCollector, connectionFactory.ConnectionsInfo, item, _rebarBarType, commonSettings, owner);

                        rebarCurvesList = rebarCurveCreator.GetConnectionMultipleCurves();
                        sub.RollBack();
                    }


                    // ConnectionSet chooses between one rebar set per curve group and one rebar
                    // per curve list.
                    if (commonSettings.ConnectionSet)
                    {
                        GetRebarGroup(rebarCurvesList, owner);
                    }
                    else
                    {
                        GetRebar(rebarCurvesList, owner);
                    }
                }

                return Result.Succeeded;
            }

            return Result.Failed;
        }

        private static void GetRebarGroup(List<List<List<Curve>>> rebarCurvesList, OwnerProperty owner)
        {
            string message = Localization.GetString("labelInvalidName", "Invalid name");
            var rebarGroupList = new List<Rebar>();
            // Each curve group gives a bar count and a spacing, which are later used to turn a
            // single rebar into a set.
            var (groupCounts, groupDistances) = GetCurvesGroupData(rebarCurvesList);
            RebarCreator.CheckForExistingRebarInElement(_wall, rebarCurvesList,
                _rebarBarType, groupCounts, groupDistances);

            for (int i = 0; i < rebarCurvesList.Count; i++)
            {
                // Only the first curve list of each group shapes the rebar; the other lists in the
                // group are covered by the layout count and spacing.
                var rebarData = new RebarCreatorData(_wall, rebarCurvesList[i].FirstOrDefault(), _rebarStyle,
                    _rebarBarType, null, null, _rebarHookOrient,
                    _rebarHookOrient, 0.0, 0.0);
                var rebar = RebarCreator.CreateSingleRebar(_doc, rebarData, _layoutDirection);

                // A group with one curve list keeps the single bar. Larger groups get a
                // fixed-number layout that uses the distance from GetCurvesGroupData.
                if (groupCounts[i] > 1) RebarCreator.SetLayoutNumberWithSpacing(rebar, groupCounts[i], groupDistances[i], true);

                ISet<ElementId> idsToAssign = new HashSet<ElementId> { rebar.Id };

                // Rebar joins the numbering partition only when the partition name is non-blank
                // and the schema accepts it; otherwise it keeps its default numbering.
                if (!string.IsNullOrWhiteSpace(_partitionName)
                    && NumberingSchema.IsValidPartitionName(_partitionName, out message))
                    _rebarNrSchema.AssignElementsToSequence(idsToAssign, _partitionName);

                rebarGroupList.Add(rebar);
            }
            // Groups that produce no rebar add nothing to either list, which keeps RebarOwners and
            // _connectionRebar the same length.
            if (rebarGroupList.Count == 0) return;
            
            RebarOwners.Add(RebarCreator.SetRebarOwner(rebarGroupList, owner));
            _connectionRebar.Add(rebarGroupList);

        }
        private static void GetRebar(List<List<List<Curve>>> rebarCurvesList, OwnerProperty owner)
        {
            string message = Localization.GetString("labelInvalidName", "Invalid name");
            var rebarClusterList = new List<Rebar>();
            var groupCounts = new List<int>();
            // Every curve list counts as a single bar, so the existing-rebar check sees one bar
            // per list and no spacing.
            rebarCurvesList.ForEach(x => groupCounts.Add(1));
            RebarCreator.CheckForExistingRebarInElement(_wall, rebarCurvesList, _rebarBarType, groupCounts);

            for (int i = 0; i < rebarCurvesList.Count; i++)
            {
                var rebarData = new RebarCreatorData(_wall, rebarCurvesList[i], _rebarStyle,
                    _rebarBarType, null, null, _rebarHookOrient,
                    _rebarHookOrient, 0.0, 0.0);
                // One curve list can yield several rebars, and all of their ids are assigned to
                // the partition together.
                var rebar = RebarCreator.CreateRebar(_doc, rebarData, _layoutDirection);

                ISet<ElementId> idsToAssign = new HashSet<ElementId>();
                foreach (var entry in rebar) idsToAssign.Add(entry.Id);

                if (!string.IsNullOrWhiteSpace(_partitionName)
                    && NumberingSchema.IsValidPartitionName(_partitionName, out message))
                    _rebarNrSchema.AssignElementsToSequence(idsToAssign, _partitionName);

                rebarClusterList.AddRange(rebar);
            }
            if (rebarClusterList.Count == 0) return;
            
            RebarOwners.Add(RebarCreator.SetRebarOwner(rebarClusterList, owner));
            _connectionRebar.Add(rebarClusterList);
        }



        private static (List<int> groupCounts, List<double> groupDistances) 
            GetCurvesGroupData(List<List<List<Curve>>> curvesGroups)
        {
            List<int> groupCounts = new List<int>();
            List<double> groupDistances = new List<double>();

            foreach (var group in curvesGroups)
            {
                // The count is the number of curve lists in the group; for example, a group of
                // four lists becomes a layout of four bars.
                groupCounts.Add(group.Count);

                // A single-list group needs no spacing, so 0 is stored to keep the lists aligned
                // by index.
                if (group.Count == 1)
                {
                    groupDistances.Add(0);
                    continue;
                }

                // Spacing is measured only between the first curves of the first two lists, which
                // assumes the lists repeat at an even pitch.
                double distance = CurveUtils.GetDistanceBetweenParallelLines(group[0][0], group[1][0]);
                // Rounding to seven decimals removes floating-point noise in the measured distance
                // before it is used as layout spacing.
                distance = Math.Round(distance, 7);
                groupDistances.Add(distance);
            }

            return (groupCounts, groupDistances);
        }
    }
}
