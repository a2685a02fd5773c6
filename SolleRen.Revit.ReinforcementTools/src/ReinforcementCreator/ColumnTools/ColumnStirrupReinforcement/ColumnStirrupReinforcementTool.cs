/*
 * Creates stirrup rebar for a column from a column reinforcement configuration and returns one
 * list of rebar for each configured stirrup item. CreateStirrupRebar first reads the column's
 * section shape and normal inside a sub-transaction that is rolled back, so the collector's work
 * leaves the model unchanged. For each item it then resolves the bar and hook types and builds
 * grouped curves inside a second rolled-back sub-transaction. It passes those curves to
 * GetRebarGrouped, which creates the rebar that persists. The static document field is set at the
 * start of CreateStirrupRebar and read by both private creation helpers, so those helpers depend
 * on that call having run first.
 */
using Ac.Mui;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
using SolleRen.Revit.ReinforcementTools.Services;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.ColumnTools.ColumnMainReinforcement;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.ColumnTools.ColumnStirrupReinforcement
{
    public class ColumnStirrupReinforcementTool
    {
        /// <summary>
        /// Shared by every static method below and overwritten on each CreateStirrupRebar call, so
        /// it holds the document of the most recent call.
        /// </summary>
        private static Document _doc;
        
        /// <summary>
        /// The partialUpdate flag limits work to cases where the partial-update view model asks for
        /// stirrups. When no stirrup rebar is built, the empty list still goes through the
        /// constraint and view settings at the end.
        /// </summary>
        public static List<List<Rebar>> CreateStirrupRebar(UIDocument uiDoc, Element column, ColumnReinforcementConfig rebarConfig, bool partialUpdate = false)
        {
            _doc = uiDoc.Document;

            List<List<Rebar>> rebarsList = new();

            // Builds stirrups only when there are stirrup items, and either this is a full update
            // or a partial update with UpdateStirrups set. Otherwise the method falls through with
            // an empty list.
            if ((rebarConfig.StirrupBarConfig.Items.Count != 0 && !partialUpdate) || 
                (rebarConfig.StirrupBarConfig.Items.Count != 0 & partialUpdate && ColumnReinforcementCreator.PartialUpdateVM.UpdateStirrups))
            {
                //GET DATA
                bool removeInserts = rebarConfig.StirrupBarConfig.CommonSettings.RemoveInserts;

                List<List<List<Curve>>> creatorCurvesList; //[Curve Type][All Curves for one type][All curve for double rebar] 
                XYZ normal;
                SectionShape sectionShape;
                ColumnDataCollector dataCollector;

                // The collector, section shape and normal stay in local variables after the
                // rollback and are used later. Only model changes are undone.
                using (SubTransaction subTrans = new SubTransaction(_doc))
                {
                    subTrans.Start();
                    dataCollector = new ColumnDataCollector(column, removeInserts);
                    sectionShape = dataCollector.SectionType;
                    normal = dataCollector.Normal;

                    // A column without a location curve returns an empty list at once and skips
                    // the final constraint and view settings.
                    if (dataCollector.GetLocationCurve() == null)
                    {
                        subTrans.RollBack();
                        return rebarsList;
                    }
                    subTrans.RollBack();
                }

                //PARSE DATA AND CREATE STIRRUPS
                if (sectionShape != SectionShape.None)
                {

                    RebarStyle rebarStyle = RebarStyle.StirrupTie;
                    RebarHookOrientation startHookOrient, endHookOrient;

                    // Every rebar created here is numbered through this rebar numbering schema
                    // when a valid partition name is configured.
                    NumberingSchema rebarNumberingSchema = NumberingSchema.GetNumberingSchema(_doc, NumberingSchemaTypes.StructuralNumberingSchemas.Rebar);
                    
                    string partitionName = rebarConfig.StirrupBarConfig.CommonSettings.Partition;

                    // The largest-diameter stirrup type across all items is computed once and
                    // given to every item's curve creator, not only to the item that uses it.
                    RebarBarType maxRebarType = GetMaxStirrupRebarType(_doc, rebarConfig);
                    // A tuple of the bar type with the smallest stirrup/tie bend diameter among
                    // all items, together with that diameter.
                    var minBendDiamData = GetMinBendDiamOfBarType(_doc, rebarConfig);
                    double mainRebarRotation = ColumnMainReinforcementTool.GetMainBarRotationAngle(rebarConfig.MainBarConfig);

                    foreach (var item in rebarConfig.StirrupBarConfig.Items)
                    {
                        // Reading the three Ids throws if any of these references is missing. In
                        // that case the method returns the rebar built for earlier items and skips
                        // the final constraint and view settings.
                        try { _ = item.RebarBarType.Id; _ = item.StartHookType.Id; _ = item.EndHookType.Id; }
                        catch (Exception) { MessageGenerator.WarningCount++; return rebarsList; }
                        
                        var rebarType = RebarCreator.GetRebarBarType(_doc, item.RebarBarType);
                        // Welded stirrups get no hooks, so both hook types are null for them.
                        RebarHookType startHookType = item.BarShape == BarShape.Welded ? null : RebarCreator.GetRebarStirrupHookType(_doc, item.StartHookType);
                        RebarHookType endHookType = item.BarShape == BarShape.Welded ? null : RebarCreator.GetRebarStirrupHookType(_doc, item.EndHookType);

                        if (rebarType != null)
                        {
                            // Item1 of the returned tuple holds the positions of the first
                            // main-bar layer for this item's row position. An item that names a
                            // row but has no positions there is skipped entirely.
                            var mainBarData = ColumnMainReinforcementTool.GetMainBarDataByRowPos(item.RowPos, dataCollector, rebarConfig);
                            var firstLayerPositions = mainBarData.Item1;
                            
                            //Skip calculate Creator data and create rebar for None or without LineBars position
                            if (item.RowPos == RowPosition.None || firstLayerPositions.Count != 0)
                            {
                                //Calculate Creator data
                                using (SubTransaction subTrans = new SubTransaction(_doc))
                                {
                                    subTrans.Start();
                                    // The collector is rebuilt inside this sub-transaction so the
                                    // curve creator works against the state prepared here. After
                                    // the rollback only the curve lists are kept.
                                    dataCollector = new ColumnDataCollector(column, removeInserts);
                                    
                                    if (!firstLayerPositions.Any())
                                    {
                                        item.RowPos = RowPosition.None;
                                    }
                                    ColumnStirrupCurvesCreator curvesCreator = new ColumnStirrupCurvesCreator(column, dataCollector, item, rebarConfig.Covers, rebarType, maxRebarType,
                                        mainBarData, minBendDiamData, mainRebarRotation);
                                    
                                    // The grouped curves follow the nesting described where
                                    // creatorCurvesList is declared.
                                    creatorCurvesList = curvesCreator.GetStirrupMultipleCurvesGrouped();
                                    
                                    subTrans.RollBack();
                                }

                                //Create rebar
                                if ((item.BarShape == BarShape.IShape90 && item.HookSide == PositionName.Top) ||
                                   (item.BarShape == BarShape.IShape && item.HookSide == PositionName.Left) ||
                                    sectionShape == SectionShape.Round)
                                {
                                    // Left orientation is used for IShape90 with the hook at the
                                    // top, IShape with the hook on the left, or any round section.
                                    // Every other combination uses Right.
                                    startHookOrient = RebarHookOrientation.Left;
                                    endHookOrient = RebarHookOrientation.Left;
                                }
                                else
                                {
                                    startHookOrient = RebarHookOrientation.Right;
                                    endHookOrient = RebarHookOrientation.Right;
                                }

                                //Create stirrups from grouped curves
                                var rebar = GetRebarGrouped(column, creatorCurvesList, rebarStyle, rebarType, startHookType, endHookType,
                                    startHookOrient, endHookOrient, normal, rebarNumberingSchema, partitionName);

                                // Each item that produced curves adds exactly one list, so the
                                // outer list lines up with the items that were not skipped.
                                rebarsList.Add(rebar);
                            }
                        }
                        else
                        {
                            // A bar type that cannot be resolved shows a warning naming the
                            // configuration and the stirrup category.
                            string category = Localization.GetString("labelStirrups", "Stirrups");
                            MessageGenerator.ShowRebarTypeWarning(rebarConfig.ConfigurationName + " -> " + category);
                            MessageGenerator.WarningCount++;
                            // A fresh empty list is returned here, so rebar already created for
                            // earlier items is no longer in the returned result.
                            return new List<List<Rebar>>();
                        }
                    }
                }
            }

            // Applied to every created rebar list, including an empty one when nothing was built.
            RebarCreator.SetPrefferedConstraintToHostFaceAll(rebarsList);
            
            if (rebarConfig.StirrupBarConfig.CommonSettings.IsSolidInView)
            {
                // Solid and unobscured display are set only in the active view of the given UI
                // document.
                RebarCreator.SetSolidIn3DViewRebar(uiDoc.ActiveView, rebarsList);
            }
            if (rebarConfig.StirrupBarConfig.CommonSettings.IsUnobscured)
            {
                RebarCreator.SetUnobscuredInViewRebar(uiDoc.ActiveView, rebarsList);
            }
            return rebarsList;
        }

        /// <summary>
        /// Picks the resolved type with the largest BarModelDiameter. Because the comparison is
        /// strict, the first of equal diameters wins: diameters 8, 10, 10 select the first 10. The
        /// result is null when there are no items or none resolve.
        /// </summary>
        public static RebarBarType GetMaxStirrupRebarType(Document doc, ColumnReinforcementConfig rebarConfig)
        {
            double maxDiameter = 0;
            RebarBarType? maxRebarType = null;

            if (rebarConfig.StirrupBarConfig.Items.Count != 0)
            {
                foreach (var item in rebarConfig.StirrupBarConfig.Items)
                {
                    RebarBarType? rebarType = RebarCreator.GetRebarBarType(doc, item.RebarBarType);

                    if (rebarType != null)
                    {
                        double rebarTypeDiameter = 0;
                        // rebarType is already known to be non-null here, so the null fallback to
                        // 0 never applies.
                        rebarTypeDiameter = rebarType?.BarModelDiameter ?? 0;

                        if (maxDiameter < rebarTypeDiameter)
                        {
                            maxDiameter = rebarTypeDiameter;
                            maxRebarType = rebarType!;
                        }
                    }
                }
            }
            return maxRebarType!;
        }

        /// <summary>
        /// A zero diameter means "not set yet", so the first resolved type is always taken. For
        /// example, bend diameters 32, 24, 40 give 24. If every item fails to resolve, the result
        /// is a null type with diameter 0.
        /// </summary>
        public static (RebarBarType rebarType, double rebarBendDiam) GetMinBendDiamOfBarType(Document doc, ColumnReinforcementConfig rebarConfig)
        {
            double rebarBendDiam = 0;
            RebarBarType? rebarType = null;

            if (rebarConfig.StirrupBarConfig.Items.Count != 0)
            {
                foreach (var item in rebarConfig.StirrupBarConfig.Items)
                {
                    var rebarTypeSearch = RebarCreator.GetRebarBarType(doc, item.RebarBarType);

                    if (rebarTypeSearch != null)
                    {
                        if (rebarBendDiam > rebarTypeSearch.StirrupTieBendDiameter || rebarBendDiam == 0)
                        {
                            rebarBendDiam = rebarTypeSearch.StirrupTieBendDiameter;
                            rebarType = rebarTypeSearch!;
                        }
                    }
                }
            }
            return (rebarType!, rebarBendDiam);
        }

        /// <summary>
        /// Mirrors the minimum search with the comparison reversed: bend diameters 32, 24, 40 give
        /// 40. A zero value is still treated as unset.
        /// </summary>
        public static (RebarBarType rebarType, double rebarBendDiam) GetMaxBendDiamOfBarType(Document doc, ColumnReinforcementConfig rebarConfig)
        {
            double rebarBendDiam = 0;
            RebarBarType? rebarType = null;

            if (rebarConfig.StirrupBarConfig.Items.Count != 0)
            {
                foreach (var item in rebarConfig.StirrupBarConfig.Items)
                {
                    var rebarTypeSearch = RebarCreator.GetRebarBarType(doc, item.RebarBarType);

                    if (rebarTypeSearch != null)
                    {
                        if (rebarBendDiam < rebarTypeSearch.StirrupTieBendDiameter || rebarBendDiam == 0)
                        {
                            rebarBendDiam = rebarTypeSearch.StirrupTieBendDiameter;
                            rebarType = rebarTypeSearch!;
                        }
                    }
                }
            }
            return (rebarType!, rebarBendDiam);
        }

        /// <summary>
        /// Unlike GetRebarGrouped, this passes every curve list to one CreateOpenRebar call. It
        /// then numbers all the resulting rebar together in one assignment.
        /// </summary>
        private static List<Rebar> GetStirrupRebar(Element column, List<List<List<Curve>>> stirrupCurvesList,
            RebarStyle rebarStyle, RebarBarType rebarType, RebarHookType startHookType, RebarHookType endHookType,
            RebarHookOrientation startHookOrient, RebarHookOrientation endHookOrient, NumberingSchema rebarNrSchema, string partitionName, XYZ normal)
        {
            string errorMsg = Localization.GetString("labelInvalidName", "Invalid name");

            // Runs before creation so existing rebar in the column is checked against the new
            // curves.
            RebarCreator.CheckForExistingRebarInElement(column, stirrupCurvesList, false);
            RebarCreatorData creatorDataMain = new(column, stirrupCurvesList, rebarStyle, rebarType, startHookType, endHookType, startHookOrient, endHookOrient, 0, 0);
            var newRebar = RebarCreator.CreateOpenRebar(_doc, creatorDataMain, normal);

            ISet<ElementId> newRebarAssemblyIds = new HashSet<ElementId> { };

            foreach (var rebar in newRebar)
            {
                newRebarAssemblyIds.Add(rebar.Id);
            }

            if (!String.IsNullOrWhiteSpace(partitionName))
            {
                // The out parameter overwrites the localized default in errorMsg. Rebar keeps its
                // default numbering when the partition name is invalid.
                bool isValidPartition = NumberingSchema.IsValidPartitionName(partitionName, out errorMsg);

                if (isValidPartition)
                { rebarNrSchema.AssignElementsToSequence(newRebarAssemblyIds, partitionName); }
            }

            return newRebar;
        }

        /// <summary>
        /// Creates one rebar element for each curve group. Only the first curve set of a group is
        /// used as the shape, and the other members are represented through the layout count and
        /// spacing.
        /// </summary>
        private static List<Rebar> GetRebarGrouped(Element column, List<List<List<Curve>>> curvesList,
            RebarStyle rebarStyle, RebarBarType rebarType, RebarHookType startHookType, RebarHookType endHookType,
            RebarHookOrientation startHookOrient, RebarHookOrientation endHookOrient, XYZ layoutDirect, NumberingSchema rebarNrSchema, string partitionName)
        {
            string errorMsg = Localization.GetString("labelInvalidName", "Invalid name");

            List<Rebar> rebarsList = new();
            
            // Both returned collections are indexed like curvesList. rebarsInGroup[i] is the bar
            // count of group i and spacing[i] is its spacing.
            var (rebarsInGroup, spacing) = CurveShapeGenerator.GetCurvesGroupData(curvesList);

            // The existing-rebar check receives the same counts and spacings that the new groups
            // will use, so it compares against grouped sets and not single bars.
            RebarCreator.CheckForExistingRebarGroupInElement(column, curvesList, rebarsInGroup, spacing, false);

            for (int i = 0; i < curvesList.Count; i++)
            {
                RebarCreatorData creatorData = new (column, curvesList[i].FirstOrDefault()!, rebarStyle, rebarType, startHookType, endHookType, startHookOrient, endHookOrient, 0, 0);
                var newRebar = RebarCreator.CreateSingleRebar(_doc, creatorData, layoutDirect);

                // A group counted as 5 with spacing s becomes one rebar set of 5 bars spaced s
                // apart. A count of 1 leaves the single bar as created.
                if (rebarsInGroup[i] > 1)
                {
                    RebarCreator.SetLayoutNumberWithSpacing(newRebar, rebarsInGroup[i], spacing[i], true);
                }

                // Each rebar is assigned to the partition on its own through a one-element id set,
                // as soon as it is created.
                ISet<ElementId> newRebarAssemblyIds = new HashSet<ElementId> { newRebar?.Id!, };

                if (!string.IsNullOrWhiteSpace(partitionName) && NumberingSchema.IsValidPartitionName(partitionName, out errorMsg))
                {
                    rebarNrSchema.AssignElementsToSequence(newRebarAssemblyIds, partitionName);
                }

                rebarsList.Add(newRebar!);
            }
            return rebarsList;
        }
    }
}
