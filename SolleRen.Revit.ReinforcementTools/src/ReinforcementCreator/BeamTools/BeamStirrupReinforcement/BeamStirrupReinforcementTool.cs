/*
 * Creates stirrup rebar for one beam from its reinforcement configuration. CreateStirrupRebar
 * checks the configuration and the beam, then handles each stirrup item in turn: it resolves the
 * bar and hook types, builds the stirrup curves inside a rolled-back subtransaction, picks the
 * layout direction and hook orientations, and passes the curves to GetRebarGrouped.
 * GetRebarGrouped deletes matching rebar already in the beam, creates one rebar per curve group,
 * sets its layout and assigns its numbering partition. The static document field is written by
 * CreateStirrupRebar and read by GetRebarGrouped, so GetRebarGrouped depends on that call running
 * first. GetMaxStirrupRebarType supplies the thickest stirrup bar type to the curve builder.
 */
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.BeamTools.BeamMainReinforcement;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.BeamTools.BeamStirrupReinforcement;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SolleRen.Revit.ReinforcementTools.Services;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System.Collections.Generic;
using System;
using System.Linq;
using Ac.Mui;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.BeamTools.BeamStirrupReinforcement
{
    public class BeamStirrupReinforcementTool
    {  
        //helper
        private static Document _doc;

        /// <summary>
        /// Every stirrup created here uses the stirrup/tie style.
        /// </summary>
        private static RebarStyle _rebarStyle = RebarStyle.StirrupTie;

        /// <summary>
        /// Create stirrup rebars 
        /// </summary>
        /// <param name="uiDoc"></param>
        /// <param name="beam"></param>
        /// <param name="rebarConfig"></param>
        /// <param name="partialUpdate"></param>
        public static List<List<Rebar>> CreateStirrupRebar(Autodesk.Revit.UI.UIDocument uiDoc,
            Element beam, BeamReinforcementConfig rebarConfig, bool partialUpdate = false)
        {
            Document doc = uiDoc.Document;
            // Must be set before GetRebarGrouped runs, because that method reads the static field.
            _doc = doc;
            // If the configuration has no stirrup items, or a partial update excludes stirrups,
            // this list stays empty but still goes through the constraint and view steps below.
            List<List<Rebar>> listOfStirrups = new List<List<Rebar>>();

            //do not consider configuration without stirrup bars
            if ((rebarConfig.StirrupBarConfig.Items.Count != 0 && partialUpdate == false) ||
                (rebarConfig.StirrupBarConfig.Items.Count != 0 && partialUpdate == true && ((BeamReinforcementCreator.PartialUpdateVM.UpdateStirrups))))
            {
                bool removeInserts = rebarConfig.StirrupBarConfig.CommonSettings.RemoveInserts;

                // This first collector always keeps inserts, because it only checks the centerline
                // and the section shape. It is rebuilt further down with the configured insert
                // setting.
                var beamData = new BeamDataCollector(beam, false);

                //check if a centerline exist
                if (beamData.GetLocationCurve() == null)
                {
                    // Returns before the constraint and view settings are applied.
                    return listOfStirrups;
                }

                // An undefined section means the beam layout was not recognised, so no stirrups
                // are created.
                if (beamData.BeamType != Enums.SectionShape.Undefined)
                {
                    //create rebar for each stirrup config item

                    NumberingSchema nrSchema = NumberingSchema.GetNumberingSchema(_doc, NumberingSchemaTypes.StructuralNumberingSchemas.Rebar);
                    var partitionName = rebarConfig.StirrupBarConfig.CommonSettings.Partition;
                    var invalidNameMessage = Localization.GetString("labelInvalidName", "Invalid name");

                    foreach (var stirrupConfigItem in rebarConfig.StirrupBarConfig.Items)
                    {
                        try
                        {
                            // Reading each Id forces any missing reference to throw here. The
                            // catch then counts a warning and returns the groups already built for
                            // earlier items, skipping the post-processing.
                            _ = stirrupConfigItem.RebarBarType.Id;
                            _ = stirrupConfigItem.StartHookType.Id;
                            _ = stirrupConfigItem.EndHookType.Id;
                        }
                        catch (Exception)
                        {
                            MessageGenerator.WarningCount++;
                            return listOfStirrups;
                        }

                        var rebarType = RebarCreator.GetRebarBarType(_doc, stirrupConfigItem.RebarBarType);
                        // Welded stirrups get no hooks, so both hook types are null.
                        var startHookType = stirrupConfigItem.BarShape == Enums.BarShape.Welded ? null : RebarCreator.GetRebarStirrupHookType(_doc, stirrupConfigItem.StartHookType);
                        var endHookType = stirrupConfigItem.BarShape == Enums.BarShape.Welded ? null : RebarCreator.GetRebarStirrupHookType(_doc, stirrupConfigItem.EndHookType);
                        // Both hooks start as Left and are switched to Right by the shape and
                        // layout checks below.
                        var startHookOrient = RebarHookOrientation.Left;
                        var endHookOrient = RebarHookOrientation.Left;

                        // The item's main-bar row data is fetched here. The item is then skipped
                        // unless its RowPos is the default value or that row has main bars, which
                        // is the case when Item1 is non-empty.
                        if (rebarType != null)
                        {
                            //taylored values
                            var mainBarsData = BeamMainReinforcementTool.GetMainBarDataByRowPos(stirrupConfigItem.RowPos, beamData, rebarConfig);
                            
                            //exclude empty stirrup config. for example no rows in main bars 
                            if (stirrupConfigItem.RowPos == default(Enums.RowPosition) || mainBarsData.Item1.Count != 0)
                            {
                                //max rebar type arount which you can bend all parts without conflict
                                RebarBarType maxStirrupRebarType = GetMaxStirrupRebarType(_doc, rebarConfig);

                                //create curves without creating rebars
                                List<List<List<Curve>>> toTransaction;
                                XYZ direct;
                                // The curves are built inside a subtransaction that is always
                                // rolled back. Document changes made while collecting, such as
                                // removing inserts, are undone, and only the curve lists remain.
                                using (SubTransaction trans = new SubTransaction(_doc))
                                {
                                    trans.Start();
                                    // Rebuilt with the configured RemoveInserts flag. This
                                    // instance stays in beamData, and HandleDirect is read from it
                                    // after the rollback.
                                    beamData = new BeamDataCollector(beam, removeInserts);
                                    BeamStirrupCurvesCreator creator = new BeamStirrupCurvesCreator(beamData, stirrupConfigItem,
                                        rebarConfig.BeamCovers, rebarType, maxStirrupRebarType, mainBarsData);

                                    // Each outer entry is one rebar group. GetRebarGrouped uses
                                    // only the first curve list of each group as the rebar shape.
                                    toTransaction = creator.GetStirrupMultipleCurvesGrouped();
                                    trans.RollBack();
                                }
                                direct = beamData.HandleDirect;
                                
                                // A single bar with L1 equal to 0 flips the layout direction and
                                // sets both hooks to Right.
                                if (stirrupConfigItem.LayoutType == Enums.BarLayoutType.OneBar && stirrupConfigItem.L1 == 0)
                                {
                                    direct = direct.Negate();
                                    startHookOrient = RebarHookOrientation.Right;
                                    endHookOrient = RebarHookOrientation.Right;
                                }

                                // Because && binds tighter than ||, this matches IShape90 with
                                // hooks on top, or IShape with hooks on the left. Either case sets
                                // Right, and nothing switches an orientation back to Left.
                                if (stirrupConfigItem.BarShape == Enums.BarShape.IShape90 && stirrupConfigItem.HookSide == Enums.PositionName.Top ||
                                    stirrupConfigItem.BarShape == Enums.BarShape.IShape && stirrupConfigItem.HookSide == Enums.PositionName.Left)
                                {
                                    startHookOrient = RebarHookOrientation.Right;
                                    endHookOrient = RebarHookOrientation.Right;
                                }

                                List<Rebar> rebarGroup = GetRebarGrouped(beam, toTransaction,
                                    _rebarStyle, rebarType, startHookType, endHookType, startHookOrient, endHookOrient, direct, nrSchema, partitionName);
                                listOfStirrups.Add(rebarGroup);
                            }
                        }
                        else
                        {
                            string missingRebarType = Localization.GetString("labelStirrups", "Stirrups");
                            // The warning names the configuration and the stirrup label, so the
                            // user can tell which configuration lacks a bar type.
                            MessageGenerator.ShowRebarTypeWarning(rebarConfig.ConfigurationName + " -> " + missingRebarType);
                            MessageGenerator.WarningCount++;
                            // Returns a new empty list, so groups created for earlier items are
                            // left out of the result and the post-processing below is skipped.
                            return new List<List<Rebar>>();
                        }
                    }
                }
            }

            // set all rebars prefered constraints so they keeping constant distance from face when modifying reinfrorcement
            RebarCreator.SetPrefferedConstraintToHostFaceAll(listOfStirrups);

            // The solid 3D and unobscured view settings apply only to the active view.
            if (rebarConfig.StirrupBarConfig.CommonSettings.IsSolidInView)
            {
                RebarCreator.SetSolidIn3DViewRebar(uiDoc.ActiveView, listOfStirrups);
            }

            if (rebarConfig.StirrupBarConfig.CommonSettings.IsUnobscured)
            {
                RebarCreator.SetUnobscuredInViewRebar(uiDoc.ActiveView, listOfStirrups);
            }
            return listOfStirrups;
        }

        /// <summary>
        /// Get max bar type to avoid conflicts when work with rebar shapes
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="rebarConfig"></param>
        /// <returns></returns>
        public static RebarBarType GetMaxStirrupRebarType(Document doc, BeamReinforcementConfig rebarConfig)
        {
            // Starting at 0 means any positive diameter replaces it. The result is null when no
            // item's bar type resolves. Because the comparison is strict, ties keep the first
            // item: with diameters 8, 12 and 12, the first 12 wins.
            double maxSize = 0;
            RebarBarType maxRebarType = null;

            if (rebarConfig.StirrupBarConfig.Items.Count != 0)
            {
                foreach (StirrupItemInConfig stirrupConfigItem in rebarConfig.StirrupBarConfig.Items)
                {
                    var rebarType = RebarCreator.GetRebarBarType(doc, stirrupConfigItem.RebarBarType);
                    if (rebarType != null)
                    {
                        double barSize = rebarType.BarModelDiameter;
                        if (maxSize < barSize)
                        {
                            maxSize = barSize;
                            maxRebarType = rebarType;
                        }
                    }
                }
            }
            return maxRebarType;
        }

        /// <summary>
        /// Create rebar group other rebar style
        /// </summary>
        /// <param name="beam"></param>
        /// <param name="curvesList"></param>
        /// <param name="rebarStyle"></param>
        /// <param name="rebarType"></param>
        /// <param name="startHookType"></param>
        /// <param name="endHookType"></param>
        /// <param name="startHookOrient"></param>
        /// <param name="endHookOrient"></param>
        /// <param name="layoutDirect"></param>
        /// <param name="rebarNrSchema"></param>
        /// <param name="partitionName"></param>
        /// <returns></returns>
        private static List<Rebar> GetRebarGrouped(
            Element beam,
            List<List<List<Curve>>> curvesList,
            RebarStyle rebarStyle,
            RebarBarType rebarType,
            RebarHookType startHookType,
            RebarHookType endHookType,
            RebarHookOrientation startHookOrient,
            RebarHookOrientation endHookOrient,
            XYZ layoutDirect,
            NumberingSchema rebarNrSchema,
            string partitionName)
        {
            var invalidNameMessage = Localization.GetString("labelInvalidName", "Invalid name");

            // GetCurvesGroupData gives a bar count and a spacing for each group, indexed like
            // curvesList. Existing rebar that matches these groups is removed before new rebar is
            // created.
            List <Rebar> listRebar = new List<Rebar>();

            (List<int> parts, List<double> layoutSpacing) inm = CurveShapeGenerator.GetCurvesGroupData (curvesList);

            //remove rebars before creating new ones if they are exist
            RebarCreator.CheckForExistingRebarGroupInElement (
                beam, curvesList, inm.parts, inm.layoutSpacing, false
                );

            // Creates one rebar per curve group, with both hook rotations passed as 0.
            for (int i = 0; i < curvesList.Count; i++)
            {
                var rData = new RebarCreatorData (
                    beam,
                    curvesList [i].FirstOrDefault (),
                    rebarStyle,
                    rebarType,
                    startHookType,
                    endHookType,
                    startHookOrient,
                    endHookOrient,
                    0,
                    0);

                //create the rebar
                Rebar rebar = RebarCreator.CreateSingleRebar (_doc, rData, layoutDirect);

                //set layout after rebar instance is created
                if (inm.parts [i] > 1)
                {
                    // Only groups with more than one bar get a number-with-spacing layout, using
                    // that group's count and spacing. For example, a count of 5 with spacing 0.5
                    // gives five bars. Single-bar groups keep the layout they were created with.
                    RebarCreator.SetLayoutNumberWithSpacing (
                        rebar, inm.parts [i], inm.layoutSpacing [i], true);
                }

                //set the partition name
                ISet<ElementId> groupOfRebars = new HashSet<ElementId> { rebar?.Id };
                // The partition is assigned only when the name is not blank and
                // IsValidPartitionName accepts it. Otherwise the rebar gets no partition here.
                if (!string.IsNullOrWhiteSpace(partitionName) && NumberingSchema.IsValidPartitionName(partitionName, out invalidNameMessage))
                {
                    rebarNrSchema.AssignElementsToSequence(groupOfRebars, partitionName);
                }

                // The list keeps the same order as curvesList, one entry per group.
                listRebar.Add(rebar);
            }

            return listRebar;
        }
    }
}
