/*
 * Creates the additional stirrup rebars that one reinforcement configuration asks for on a host
 * element. CreateRebar resolves each configured item's bar and hook types and computes stirrup
 * curves inside a subtransaction that is then rolled back. It hands the curves to GetRebarGrouped,
 * which creates one Rebar per curve group, sets its layout and numbering partition, and records
 * its owner tag. After all items are done, the created bars get host-face constraints and optional
 * view settings. The document and the owner list are static and reset by each CreateRebar call, so
 * each call replaces what the previous one left there.
 */
using System;
using Ac.Mui;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using SolleRen.ElementUtils;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.BeamTools;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.ColumnTools;
using System.Collections.Generic;
using System.Linq;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.WallTools;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Additional;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
using SolleRen.Revit.ReinforcementTools.Services;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.AdditionalTools
{
    public class AdditionalStirrupReinforcementTool
    {
        /// <summary>
        /// Set at the start of CreateRebar and read by GetRebarGrouped, which therefore works only
        /// after CreateRebar has set it.
        /// </summary>
        private static Document _doc;
        /// <summary>
        /// Cleared on each CreateRebar call; it then gains one owner list for each config item that
        /// produced at least one rebar.
        /// </summary>
        public static List<List<OwnerProperty>> RebarOwners { get; private set; }

        public static List<List<Rebar>> CreateRebar(UIDocument uiDoc, Element host, AdditionalReinforcementConfig rebarConfig, List<Face> barShapeFaces, List<Face> layoutFaces, double layoutLength = 0, bool partialUpdate = false)
        {
            _doc = uiDoc.Document;
            var generalRebarList = new List<List<Rebar>>();
            RebarOwners = new List<List<OwnerProperty>>();
            // Reads as (items exist and this is not a partial update) or (items exist, this is a
            // partial update, and the wall partial-update option for additional stirrups is on);
            // with no items, nothing is created and the empty list still goes through the
            // post-processing below.
            if (rebarConfig.StirrupBarConfig.Items.Count != 0 && !partialUpdate ||
                rebarConfig.StirrupBarConfig.Items.Count != 0 & partialUpdate &&
                WallReinforcementCreator.PartialUpdateVM.UpdateAdditionalStirrupRebar)
            {
                // Never changed, so column data is always collected with isTop set to true.
                bool isTop = true;

                List<List<List<Curve>>> curveListGrouped;
                List<bool> onNormalSideList;
                XYZ layoutDirection = null;
                var rebarStyle = RebarStyle.StirrupTie;
                var startHookOrient = RebarHookOrientation.Right;
                var endHookOrient = RebarHookOrientation.Right;
                var schema = NumberingSchema.GetNumberingSchema(_doc, NumberingSchemaTypes.StructuralNumberingSchemas.Rebar);
                var partitionName = rebarConfig.StirrupBarConfig.CommonSettings.Partition;
                foreach (var cfg in rebarConfig.StirrupBarConfig.Items)
                {
                    try
                    { //check if bar types are loaded in a doc
                        _ = cfg.RebarBarType.Id;
                        _ = cfg.StartHookType.Id;
                        _ = cfg.EndHookType.Id;
                    }
                    catch (System.Exception)
                    {
                        // A missing type makes the reads above throw; the method then returns the
                        // lists built for earlier items and skips the constraint and view settings
                        // at the end.
                        MessageGenerator.WarningCount++;
                        return generalRebarList;
                    }
                    var rebarType = RebarCreator.GetRebarBarType(_doc, cfg.RebarBarType);
                    var startHookType = RebarCreator.GetRebarStirrupHookType(_doc, cfg.StartHookType);
                    var endHookType = RebarCreator.GetRebarStirrupHookType(_doc, cfg.EndHookType);
                    if (rebarType != null)
                    {
                        // Rolling back after the curves are computed undoes whatever the data
                        // collectors and the curve creator changed in the document, keeping only
                        // the curves, sides and layout direction in memory.
                        using var trans = new SubTransaction(_doc);
                        trans.Start();
                        ColumnDataCollector colData = null;
                        BeamDataCollector beamData = null;
                        // Hosts that are neither columns nor framing, such as walls, pass both
                        // collectors to the curve creator as null.
                        if (host.IsElementOfCategory(BuiltInCategory.OST_StructuralColumns))
                        {
                            colData = new ColumnDataCollector(host, isTop);
                        }
                        else if (host.IsElementOfCategory(BuiltInCategory.OST_StructuralFraming))
                        {
                            beamData = new BeamDataCollector(host, false);
                        }
                        var stirrupCurves = new AdditionalStirrupCurvesCreator(host, cfg, rebarType, barShapeFaces, layoutFaces, colData, beamData, layoutLength);
                        (curveListGrouped, onNormalSideList) = stirrupCurves.GetStirrupMultipleCurvesGrouped();
                        layoutDirection = stirrupCurves.LayoutDirection;
                        trans.RollBack();
                        // Each item uses the layout direction from its own curve creator, and the
                        // owner tag AdditionalStirrup marks its bars.
                        var generatedRebarList = GetRebarGrouped(host, curveListGrouped, rebarStyle, rebarType, startHookType, endHookType, startHookOrient, endHookOrient, layoutDirection, onNormalSideList, schema, partitionName, OwnerProperty.AdditionalStirrup);
                        generalRebarList.Add(generatedRebarList);
                    }
                    else
                    {
                        // A missing bar type returns a new empty list, so rebars already created
                        // for earlier items are not in the result, although RebarOwners still
                        // lists them.
                        var elemType = Localization.GetString("labelStirrups", "Stirrups");
                        MessageGenerator.ShowRebarTypeWarning(rebarConfig.ConfigurationName + " -> " + elemType);
                        MessageGenerator.WarningCount++;
                        return new List<List<Rebar>>();
                    }
                }
            }
            // This runs over every list gathered so far, including an empty result.
            RebarCreator.SetPrefferedConstraintToHostFaceAll(generalRebarList);
            if (rebarConfig.StirrupBarConfig.CommonSettings.IsSolidInView)
            {
                RebarCreator.SetSolidIn3DViewRebar(uiDoc.ActiveView, generalRebarList);
            }

            if (rebarConfig.StirrupBarConfig.CommonSettings.IsUnobscured)
            {
                RebarCreator.SetUnobscuredInViewRebar(uiDoc.ActiveView, generalRebarList);
            }
            return generalRebarList;
        }

        /// <summary>
        /// Creates one Rebar per curve group: curvesList[i] holds the curve sets of group i, and
        /// onNormalSide, layoutNumbers and distancesBetweenLayouts are read at the same index, so
        /// they need at least as many entries as curvesList.
        /// </summary>
        private static List<Rebar> GetRebarGrouped(Element column, List<List<List<Curve>>> curvesList,
            RebarStyle rebarStyle, RebarBarType rebarType, RebarHookType startHookType, RebarHookType endHookType,
            RebarHookOrientation startHookOrient, RebarHookOrientation endHookOrient, XYZ layoutDirect,
            List<bool> onNormalSide, NumberingSchema rebarNrSchema, string partitionName, OwnerProperty owner)
        {
            var wrongNameMessage = Localization.GetString("labelInvalidName", "Invalid name");
            var rebarList = new List<Rebar>();
            // Layout counts and spacings are derived from the groups before any bar is made, and
            // the existing-rebar check receives them together with the curves.
            var (layoutNumbers, distancesBetweenLayouts) = CurveShapeGenerator.GetCurvesGroupData(curvesList);
            RebarCreator.CheckForExistingRebarInElement(column, curvesList, rebarType, layoutNumbers, distancesBetweenLayouts);

            for (int i = 0; i < curvesList.Count; i++)
            {
                // The first curve set is used when the group lies on the normal side, otherwise
                // the last; for example, a group of three sets with onNormalSide false builds its
                // bar from the third set.
                var curvesForSingleRebar = onNormalSide[i] ? curvesList[i].FirstOrDefault() : curvesList[i].LastOrDefault();
                var data = new RebarCreatorData(column, curvesForSingleRebar, rebarStyle, rebarType, startHookType,
                    endHookType, startHookOrient, endHookOrient, 0, 0);
                var rebar = RebarCreator.CreateSingleRebar(_doc, data, layoutDirect);

                // A group yields a single Rebar element whose bar count and spacing are set on
                // that element, not one element per curve set.
                if (layoutNumbers[i] > 1 && rebar != null)
                {
                    RebarCreator.SetLayoutNumberWithSpacing(rebar, layoutNumbers[i],
                        distancesBetweenLayouts[i], onNormalSide[i]);
                }

                if (rebar != null)
                {
                    ISet<ElementId> rebarIds = new HashSet<ElementId> { rebar?.Id };
                    // Blank or invalid partition names are skipped without an error;
                    // IsValidPartitionName writes its reason into wrongNameMessage.
                    if (!string.IsNullOrWhiteSpace(partitionName) &&
                        NumberingSchema.IsValidPartitionName(partitionName, out wrongNameMessage))
                    {
                        rebarNrSchema.AssignElementsToSequence(rebarIds, partitionName);
                    }
                    rebarList.Add(rebar);
                }
            }

            // Owners are recorded only when something was created, with one list added per
            // GetRebarGrouped call.
            if (rebarList.Count != 0)
            {
                RebarOwners.Add(RebarCreator.SetRebarOwner(rebarList, owner));
            }

            return rebarList;
        }

    }
}
