/*
 * Creates Revit support rebar for a beam from a configuration's support items and returns the
 * created bars grouped per item. For each item, CreateSupportRebar works out the curve groups and
 * the layout direction inside a sub-transaction that is then rolled back, so only these computed
 * values are kept. GetRebarGroup then builds one rebar per curve group, spreads groups of several
 * bars into a counted layout with spacing, and assigns each bar to the numbering partition. The
 * methods share state through static fields that are set at the start of CreateSupportRebar. After
 * all items are processed, host-face constraints and view display settings are applied to every
 * collected rebar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SolleRen.CollectionExtensions;
using static Ac.Mui.Localization;
using static Autodesk.Revit.DB.Transaction;
using SolleRen.Geometry;
using System.Windows.Forms;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SolleRen.Revit.ReinforcementTools.Services;
using SolleRen.Revit.ReinforcementTools.Enums;

#nullable enable
namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.BeamTools.BeamSupportReinforcement;

public class BeamSupportReinforcementTool
{
    /// <summary>
    /// Each call to CreateSupportRebar overwrites these static fields, and GetRebarGroup reads
    /// them.
    /// </summary>
    private static Document? _doc;
    private static Element? _beam;
    private static NumberingSchema? _rebarNrSchema = null;
    private static RebarStyle _rebarStyle = RebarStyle.Standard;
    private static RebarBarType? _rebarBarType = null;
    private static RebarHookType? _rebarHookType = null;
    private static RebarHookOrientation _rebarHookOrient = RebarHookOrientation.Right;
    private static string? _partitionName;
    private static XYZ? _layoutDirection;

    private static List<List<Rebar>>? _rebars;

    public static List<List<Rebar>> CreateSupportRebar(
        UIDocument uiDoc, Element beam, BeamReinforcementConfig rebarConfig, bool partialUpdate = false)
    {
        _doc = uiDoc.Document;
        _beam = beam;
        _rebarNrSchema = NumberingSchema.GetNumberingSchema(_doc, NumberingSchemaTypes.StructuralNumberingSchemas.Rebar);

        _partitionName = rebarConfig.SupportBarConfig.CommonSettings.Partition;
        _rebars = [];

        // Work starts only when support items exist and either this is a full update, or it is a
        // partial update with the support-rebar flag set.
        if (rebarConfig.SupportBarConfig.Items.Count != 0 && !partialUpdate ||
            rebarConfig.SupportBarConfig.Items.Count != 0 & partialUpdate &&
            BeamReinforcementCreator.PartialUpdateVM.UpdateSupportRebar)
        {
            bool remInsertToggle = rebarConfig.SupportBarConfig.CommonSettings.RemoveInserts;
          
            BeamDataCollector beamData = new(beam, false);
            // With no location curve, the empty list is returned early, so the constraint and view
            // settings below are skipped.
            if (beamData.GetLocationCurve() == null)
            {
                return _rebars;
            }

            if (beamData.BeamType != SectionShape.Undefined)
            {
                foreach (SupportItemInConfig supportItemInConfig in rebarConfig.SupportBarConfig.Items)
                {

                    _rebarBarType = RebarCreator.GetRebarBarType(_doc, supportItemInConfig.RebarBarType);
                    // A missing bar type ends the whole call with a new empty list. Rebars created
                    // for earlier items are then left out of the result and get no constraint or
                    // view settings.
                    if (_rebarBarType == null)
                    {
                        string currentRebarName = GetString("labelSupport", "Support");
                        string rebarConfigName = rebarConfig.ConfigurationName + " -> " + currentRebarName;
                        MessageGenerator.ShowRebarTypeWarning(rebarConfigName);
                        MessageGenerator.WarningCount += 1;
                        return new();
                    }

                    List<List<List<Curve>>>? rebarCurvesList;
                    using (SubTransaction subTransaction = new(_doc))
                    {
                        subTransaction.Start();

                        // The collector is rebuilt here with the insert-removal setting. Any
                        // document change this causes is undone by the rollback below, while the
                        // curves and direction computed from it stay in local variables.
                        beamData = new(beam, remInsertToggle);

                        BeamSupportCurvesCreator supportRebarCreator = new(beamData, supportItemInConfig, _rebarBarType);
                        rebarCurvesList = supportRebarCreator.GetSupportMultipleCurves();

                        // 90° U-shaped bars are laid out along the beam normal and all other
                        // shapes along the facing direction; an inverted setting flips the chosen
                        // vector.
                        _layoutDirection = supportItemInConfig.BarShape == BarShape.UShape90
                            ? beamData.Normal
                            : beamData.FacingDirect;

                        if (supportItemInConfig.LayoutDirection == SolleRen.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop.LayoutDirection.Inverted)
                        {
                            _layoutDirection = _layoutDirection.Negate();
                        }
                        subTransaction.RollBack();
                    }

                    GetRebarGroup(rebarCurvesList);
                }
            }
        }

        RebarCreator.SetPrefferedConstraintToHostFaceAll(_rebars);

        if (rebarConfig.SupportBarConfig.CommonSettings.IsSolidInView)
        {
            RebarCreator.SetSolidIn3DViewRebar(uiDoc.ActiveView, _rebars);
        }
        if (rebarConfig.SupportBarConfig.CommonSettings.IsUnobscured)
        {
            RebarCreator.SetUnobscuredInViewRebar(uiDoc.ActiveView, _rebars);
        }

        return _rebars;
    }

    /// <summary>
    /// Returns the bar count and the spacing for each group. A one-bar group gets spacing 0.
    /// Otherwise the spacing is the distance between the first curves of the first two bars,
    /// rounded to 7 decimals; for example, a group of 3 bars whose first curves are 0.15 apart
    /// gives (3, 0.15).
    /// </summary>
    private static (List<int> numInGroup, List<double> spacing) GetCurvesGroupData(List<List<List<Curve>>> curvesGroups)
    {
        List<int> numInGroup = [];
        List<double> spacing = [];
        foreach (List<List<Curve>> group in curvesGroups)
        {
            numInGroup.Add(group.Count); 
            if (group.Count == 1)
            {
                spacing.Add(0);
            }
            else
            {
                var roundDistance = Math.Round(CurveUtils.GetDistanceBetweenParallelLines(group[0][0], group[1][0]), 7);
                spacing.Add(roundDistance);
            }
        }
        return (numInGroup, spacing);
    }

    private static void GetRebarGroup(List<List<List<Curve>>> rebarCurvesList)
    {
        string invalidNameStr = GetString("labelInvalidName", "Invalid name");
        List<Rebar> rebars = [];
        var curvedGroupData = GetCurvesGroupData(rebarCurvesList);

        for (int i = 0; i < rebarCurvesList.Count; i++)
        {
            // Only the first bar's curves in each group are used to build the rebar, with no hooks
            // and zero offsets. The other bars in the group come from the layout set below.
            RebarCreatorData rebarData = new(_beam!,
                rebarCurvesList[i].FirstOrDefault()!,
                _rebarStyle, _rebarBarType!,
                null!, null!, _rebarHookOrient, _rebarHookOrient,
                0, 0);

            Rebar rebar = RebarCreator.CreateSingleRebar(_doc!, rebarData, _layoutDirection!);

            if (rebar is not null)
            {
                if (curvedGroupData.numInGroup[i] > 1)
                {
                    RebarCreator.SetLayoutNumberWithSpacing(rebar, curvedGroupData.numInGroup[i], curvedGroupData.spacing[i], true);
                }

                ISet<ElementId> setRebars = new HashSet<ElementId>([rebar.Id]);

                // The partition is assigned only when its name is non-blank and valid. An invalid
                // name skips the assignment without any message.
                if (!string.IsNullOrWhiteSpace(_partitionName) && NumberingSchema.IsValidPartitionName(_partitionName, out var error))
                {
                    _rebarNrSchema!.AssignElementsToSequence(setRebars, _partitionName);
                }

                rebars.Add(rebar);
            }
        }

        // An item that produced no rebars adds no empty group to the result.
        if (rebars.Count != 0)
        {
            _rebars!.Add(rebars);
        }
    }
}
