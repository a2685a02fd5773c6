/*
 * Builds the longitudinal main bars of a Revit beam from a reinforcement configuration, and
 * records each row's horizontal bar layout for later queries. CreateMainRebar resets the shared
 * static state and validates the beam and each configured row. It computes the bar curves inside a
 * rolled-back sub-transaction, stores the row's layout data, and passes the curves to
 * GetRebarGroup, which creates the rebar sets with hooks, layout, partition and couplers.
 * GetMainBarDataByRowPos reads only the data stored by the most recent CreateMainRebar call, so it
 * must run after it.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.BeamTools.BeamStirrupReinforcement;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SolleRen.Revit.ReinforcementTools.Services;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.BeamTools.BeamMainReinforcement;

public class BeamMainReinforcementTool
{
    private static Document _doc;


    private static Element _beam;
    private static string _partitionName;

    private static NumberingSchema _rebarNrSchema = null;
    private static ElementId _startCoupler;
    private static ElementId _endCoupler;
    private static XYZ _layoutDirection;
    /// <summary>
    /// Never reassigned here, so every bar is created with the Standard style.
    /// </summary>
    private static RebarStyle _rebarStyle = RebarStyle.Standard;
    private static RebarBarType _rebarBarType = null;
    private static RebarHookType _rebarStartHookType = null;
    private static RebarHookType _rebarEndHookType = null;
    /// <summary>
    /// Reassigned for each curve group in GetRebarGroup: Right for top rows, Left for all others.
    /// </summary>
    private static RebarHookOrientation _rebarHookOrient = RebarHookOrientation.Left;

    /// <summary>
    /// One inner list per curve group that produced a rebar; this is what CreateMainRebar returns.
    /// </summary>
    private static List<List<Rebar>> _rebars;

    /// <summary>
    /// One entry per processed config row: row position, bar count, horizontal span between outer
    /// bars, one-sided flag, horizontal and vertical position, vertical distance, and bar type
    /// (read back as Rest.Item1).
    /// </summary>
    private static List<(RowPosition, int, double, bool, HorizontalPosition, VerticalPosition, double, RebarBarType)>
        _mainBarDataByRowPos;

    public static List<List<Rebar>> CreateMainRebar(UIDocument uiDoc, Element beam,
        BeamReinforcementConfig rebarConfig, bool partialUpdate = false)
    {
        // State is reset before any early exit, so after an early return GetMainBarDataByRowPos
        // finds no rows.
        _doc = uiDoc.Document;
        _beam = beam;
        _rebarNrSchema =
            NumberingSchema.GetNumberingSchema(_doc, NumberingSchemaTypes.StructuralNumberingSchemas.Rebar);
        // The partition name comes from the support bar settings and is applied to every main bar
        // created in this run.
        _partitionName = rebarConfig.SupportBarConfig.CommonSettings.Partition;
        _rebars = new List<List<Rebar>>();
        _mainBarDataByRowPos =
            new List<(RowPosition, int, double, bool, HorizontalPosition, VerticalPosition, double, RebarBarType)>();


        // Nothing is built when the config has no rows, or when a partial update asks for neither
        // main bars nor stirrups.
        if (rebarConfig.MainBarConfig.Items.Count == 0 ||
            (partialUpdate &&
             BeamReinforcementCreator.PartialUpdateVM is
                 { UpdateMainRebar: false, UpdateStirrups: false })
           )
        {
            return _rebars;
        }

        bool removeInserts = rebarConfig.MainBarConfig.CommonSettings.RemoveInserts;

        // This collector keeps inserts; it only checks for a location curve and a known section
        // shape, and supplies the facing direction used for every bar.
        BeamDataCollector elementData = new BeamDataCollector(beam, false);

        if (elementData.GetLocationCurve() is null)
        {
            return _rebars;
        }

        if (elementData.BeamType is SectionShape.Unspecified)
        {
            return _rebars;
        }

        RebarBarType maxStirrupRebarType = BeamStirrupReinforcementTool.GetMaxStirrupRebarType(_doc, rebarConfig);
        _layoutDirection = elementData.FacingDirect;

        foreach (var element in rebarConfig.MainBarConfig.Items)
        {
            if (element.RowPos == RowPosition.Unspecified || element.Count <= 0)
            {
                continue;
            }

            string startCouplerId = "-1";
            string endCouplerId = "-1";


            // Reading Id throws if the bar type or either hook type is missing; the run then stops
            // with a warning and returns the bars built so far.
            try
            {
                //if one of those three is missing -> object doesn't exist
                _ = element.RebarBarType.Id;
                _ = element.StartHookType.Id;
                _ = element.EndHookType.Id;
            }
            catch (Exception)
            {
                MessageGenerator.WarningCount++;
                return _rebars;
            }


            _rebarBarType = RebarCreator.GetRebarBarType(_doc, element.RebarBarType);
            _rebarStartHookType = RebarCreator.GetRebarStirrupHookType(_doc, element.StartHookType);
            _rebarEndHookType = RebarCreator.GetRebarStirrupHookType(_doc, element.EndHookType);

            // A missing coupler throws here and is ignored, leaving the id at "-1".
            try
            {
                startCouplerId = element.StartCoupler.Id;
            }
            catch (Exception e)
            {
            }
            try
            {
                endCouplerId = element.EndCoupler.Id;
            }
            catch (Exception e)
            {
            }


            // An id that names no element gives null, and a null coupler means GetRebarGroup
            // places no coupler at that end.
            _startCoupler = _doc.GetElement(startCouplerId)?.Id;
            _endCoupler = _doc.GetElement(endCouplerId)?.Id;

            List<List<List<Curve>>> rebarCurvesList;
            bool isSideRebar;

            // Unlike the exit above, this returns a new empty list, so bars already created for
            // earlier rows are not returned.
            if (_rebarBarType is null)
            {
                string text = Ac.Mui.Localization.GetString("labelMainRebar", "Main rebar");
                MessageGenerator.ShowRebarTypeWarning($"{rebarConfig.ConfigurationName} -> {text}");
                MessageGenerator.WarningCount++;
                return new List<List<Rebar>>();
            }


            // The curves are computed in a sub-transaction that is rolled back, so document
            // changes made by the insert-removing collector or the curve creator are undone. The
            // curves and distances survive as plain values.
            using (SubTransaction st = new SubTransaction(_doc))
            {
                st.Start();

                // get rebars curves
                elementData = new BeamDataCollector(beam, removeInserts);
                BeamMainRebarCurvesCreator mainCurvesCreator = new BeamMainRebarCurvesCreator(elementData, element,
                    rebarConfig.BeamCovers, _rebarBarType, maxStirrupRebarType,
                    rebarConfig.MainBarConfig.CommonSettings);

                (rebarCurvesList, double hBarDist, isSideRebar, bool isOneSided, _) =
                    mainCurvesCreator.GetMainCurvesLayoutData();

                // add H bar distance data
                {
                    if (element.RowPos != RowPosition.Unspecified)
                    {
                        // Recorded even when the bar itself is skipped below, so
                        // GetMainBarDataByRowPos still sees this row's layout.
                        _mainBarDataByRowPos.Add((element.RowPos, element.Count, hBarDist, isOneSided, element.HorPos,
                            element.VerPos, element.VerDist, _rebarBarType)
                        );
                    }
                }

                st.RollBack();
            }

            // A stirrups-only partial update needs just the row data, not new main bars.
            if (partialUpdate && BeamReinforcementCreator.PartialUpdateVM is
                    { UpdateMainRebar: false, UpdateStirrups: true })
            {
                continue;
            }

            GetRebarGroup(rebarCurvesList, normalSide: isSideRebar, rowPos: element.RowPos);
        }

        RebarCreator.SetPrefferedConstraintToHostFaceAll(_rebars);

        if (rebarConfig.MainBarConfig.CommonSettings.IsSolidInView)
        {
            RebarCreator.SetSolidIn3DViewRebar(uiDoc.ActiveView, _rebars);
        }

        if (rebarConfig.MainBarConfig.CommonSettings.IsUnobscured)
        {
            RebarCreator.SetUnobscuredInViewRebar(uiDoc.ActiveView, _rebars);
        }

        return _rebars;
    }

    public static (List<double> hSideDataLst, double mainBarDist, double topStrDiam)
        GetMainBarDataByRowPos(RowPosition rowPos, BeamDataCollector elementData,
            BeamReinforcementConfig rebarConfig)
    {
        SectionShape su = elementData.BeamType;
        // Half the difference between full width and web width, i.e. one flange overhang, used to
        // shift offsets for L-shaped sections.
        double x = (elementData.Width - elementData.WebWidth) / 2;

        // Half the difference between left and right cover. It is subtracted from every offset
        // below, so unequal covers shift the whole row sideways.
        double c2 = (rebarConfig.BeamCovers.Left - rebarConfig.BeamCovers.Right) / 2;

        // Only rows at the requested position are used, and only those whose vertical position is
        // the enum's zero value, a top-stirrup kind or Center.
        var foundItems = _mainBarDataByRowPos.FindAll(x =>
            x.Item1 == rowPos && (x.Item6 == 0 || x.Item6 == VerticalPosition.SeatTopStirrup
                                               || x.Item6 is VerticalPosition.TopStirrup
                                               || x.Item6 == VerticalPosition.Center)
        );

        List<double> hSideDataLst = new();
        double mainBarDist = 0;
        double topStrDiam = 0;


        foreach (var barData in foundItems)
        {
            var bData = barData;
            // A single bar placed from the right on a two-sided layout gets one offset: minus half
            // the span, shifted by the overhang (minus for most shapes, plus for LLeft).
            if (bData.Item5 == HorizontalPosition.FromRight && bData.Item2 == 1 && bData.Item4 == false)
            {
                double r = -bData.Item3 / 2 - x;
                if (su == SectionShape.LLeft)
                {
                    r = -bData.Item3 / 2 + x;
                }

                hSideDataLst.Add(Math.Round(r, 4));
            }
            else if (su == SectionShape.LRight && bData.Item4 == false)
            {
                // For LRight the row starts at half the span minus the overhang and steps down by
                // span/(count-1). For example, span 0.6, count 4 and overhang 0.1 give 0.2, 0,
                // -0.2 and -0.4. With count 1 the step is infinite, but the loop does not run, so
                // only the start offset is added.
                double r = bData.Item3 / 2 - x;
                hSideDataLst.Add(Math.Round(r, 4));

                double s2 = bData.Item3 / (bData.Item2 - 1);

                for (int j = 1; j < bData.Item2; j++)
                {
                    double y = r - s2 * j;
                    hSideDataLst.Add(Math.Round(y, 4));
                }
            }
            else if (su == SectionShape.LLeft && bData.Item4 == false)
            {
                // LLeft mirrors the LRight case, adding the overhang to the start offset instead.
                double r = bData.Item3 / 2 + x;
                hSideDataLst.Add(Math.Round(r, 4));

                double s2 = bData.Item3 / (bData.Item2 - 1);

                for (int j = 1; j < bData.Item2; j++)
                {
                    double y = r - s2 * j;
                    hSideDataLst.Add(Math.Round(y, 4));
                }
            }
            else
            {
                // Otherwise the row is centred, with offsets from +span/2 to -span/2 in equal
                // steps; span 0.4 with count 3 gives 0.2, 0 and -0.2.
                double box2 = bData.Item3 / 2;
                hSideDataLst.Add(Math.Round(box2, 4));

                double s2 = bData.Item3 / (bData.Item2 - 1);

                for (int j = 1; j < bData.Item2; j++)
                {
                    double y = box2 - s2 * j;
                    hSideDataLst.Add(Math.Round(y, 4));
                }
            }

            // Each matching row overwrites these, so the last match in config order decides the
            // returned distance and diameter.
            mainBarDist = bData.Item7;
            topStrDiam = bData.Rest.Item1.BarModelDiameter;
        }


        // For example, left cover 0.05 and right cover 0.03 give c2 = 0.01, so every offset drops
        // by 0.01.
        if (rebarConfig.BeamCovers.Left != rebarConfig.BeamCovers.Right)
        {
            for (int i = 0; i < hSideDataLst.Count; i++)
            {
                hSideDataLst[i] -= c2;
            }
        }


        // Offsets from all matching rows are merged and sorted from largest to smallest;
        // duplicates are kept.
        hSideDataLst = hSideDataLst.OrderByDescending(x => x).ToList();
        return (hSideDataLst, mainBarDist, topStrDiam);
    }


    private static void GetRebarGroup(List<List<List<Curve>>> rebarCurvesList, bool normalSide, RowPosition rowPos)
    {
        string errorStr = Ac.Mui.Localization.GetString("labelInvalidName", "Invalid name");
        List<Rebar> grRebars = new List<Rebar>();
        (List<int> rebarsAmount, List<double> distances) curvesGroupData =
            CurveShapeGenerator.GetCurvesGroupData(rebarCurvesList);

        // Each outer entry is one group of parallel bars, and GetCurvesGroupData returns that
        // group's bar count and spacing at the same index.
        for (int i = 0; i < rebarCurvesList.Count; i++)
        {
            // orientation of main rebar hooks depends on the row position

            switch (rowPos)
            {
                case RowPosition.Top1:
                case RowPosition.Top2:
                case RowPosition.Top3:
                    _rebarHookOrient = RebarHookOrientation.Right;
                    break;
                default:
                    _rebarHookOrient = RebarHookOrientation.Left;
                    break;
            }

            // Only the group's first curve list is drawn, with the same hook orientation at both
            // ends; the other bars in the group come from the fixed-number layout below.
            RebarCreatorData rebarCreatorData = new RebarCreatorData(_beam,
                rebarCurvesList[i].FirstOrDefault(), _rebarStyle, _rebarBarType,
                _rebarStartHookType,
                _rebarEndHookType, _rebarHookOrient, _rebarHookOrient, 0, 0
            );


            // A group of n > 1 bars is then laid out as n bars over spacing*(n-1), on the side
            // chosen by normalSide; for example, 4 bars at 0.1 cover 0.3.
            var rebar = RebarCreator.CreateSingleRebar(_doc, rebarCreatorData, _layoutDirection);


            // A failed creation skips this group, with no partition, couplers or entry in the
            // result.
            if (rebar is null)
            {
                continue;
            }

            //beam rebars were created regardless of their layout type

            if (curvesGroupData.rebarsAmount[i] > 1)
            {
                //sets layout as: max. spacing found in group
                RebarCreator.SetLayoutFixedNumber(rebar, curvesGroupData.rebarsAmount[i],
                    curvesGroupData.distances[i] * (curvesGroupData.rebarsAmount[i] - 1), normalSide);
            }

            // A one-element set, as required by the partition assignment call.
            ISet<ElementId> rebarSet = new HashSet<ElementId>() { rebar.Id };

            // adds rebars to partition
            if (!string.IsNullOrWhiteSpace(_partitionName) &&
                NumberingSchema.IsValidPartitionName(_partitionName, out errorStr))
            {
                _rebarNrSchema.AssignElementsToSequence(rebarSet, _partitionName);
            }

            // create start coupler
            if (_startCoupler != null)
            {
                RebarCreator.CreateRebarCoupler(_doc, rebar, _startCoupler, 0);
            }

            // create end coupler
            if (_endCoupler != null)
            {
                RebarCreator.CreateRebarCoupler(_doc, rebar, _endCoupler, 1);
            }

            grRebars.Add(rebar);
        }

        // Groups in which no bar was created are not added, so the result never holds an empty
        // inner list.
        if (grRebars.Count > 0)
        {
            _rebars.Add(grRebars);
        }
    }
}
