/*
 * Creates Revit fabric areas on a wall, one for each configured fabric sheet item, and tags them
 * with the area owner. CreateRebar resets the static state and then hands the items to
 * GetFabricSheetArea. For each item, that method resolves the sheet type and runs
 * FabricSheetCreator inside a rolled-back subtransaction, which leaves only the computed geometry.
 * It then uses the shared DocumentContainer transaction, committing and restarting it around the
 * creation and edit steps, to create the area and set its location, cover, alignment and lap
 * lengths. Created areas and their owners build up in static lists.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using SolleRen.ElementExtentions;
using SolleRen.Geometry;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.FabricSheet;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;
using SolleRen.Revit.ReinforcementTools.Services;
using SolleRen.Utilities;
using Ac.Mui;
using System.Collections.Generic;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Common;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.WallTools.FabricSheet
{
    public class WallFabricSheetReinforcementTool
    {
        /// <summary>
        /// These static fields hold the state of the current call only; every CreateRebar call
        /// overwrites them.
        /// </summary>
        private static Document _doc;
        private static Element _wall;

        private static HostObjectLayerConfigVM _layerInfo;
        private static LayerSideName _layerSide;
        private static NumberingSchema _rebarNrSchema;
        private static string _partitionName;

        private static FabricSheetType _fabricSheetType;

        /// <summary>
        /// Gets one entry per created area, in the same order as the returned list.
        /// </summary>
        public static List<OwnerProperty> FabricOwners { get; private set; }

        private static List<FabricArea> _fabricAreas;

        /// <summary>
        /// A failure returns an empty list. A cancel still returns any areas created before the
        /// cancel happened.
        /// </summary>
        public static List<FabricArea> CreateRebar(UIDocument uiDoc, Element wall, WallFabricSheetReinfConfiguration config,
            HostObjectLayerConfigVM layerInfo, CommonSettings commonSettings, bool partialUpdate = false)
        {
            _doc = uiDoc.Document;
            _wall = wall;
            _layerInfo = layerInfo;
            _rebarNrSchema = NumberingSchema.GetNumberingSchema(_doc, 
                NumberingSchemaTypes.StructuralNumberingSchemas.Rebar);
            _partitionName = commonSettings.Partition;

            _fabricAreas = new List<FabricArea>();
            FabricOwners = new List<OwnerProperty>();

            var res = GetFabricSheetArea(config.AreaFabricSheetSettings.SideSettings.Items,
                commonSettings, OwnerProperty.StructuralFabricArea, uiDoc.Application, partialUpdate);

            if (res == Result.Failed)
                return new List<FabricArea>();

            return _fabricAreas;
        }

        private static Result GetFabricSheetArea(List<FabricSheetItemInConfig> configItems, 
            CommonSettings commonSettings, OwnerProperty owner, UIApplication uIApp, bool partialUpdate = false)
        {
            // Since && binds tighter than ||, items are processed when there are items and either
            // this is not a partial update, or it is one and the update-view flag asks for fabric
            // sheets. Otherwise the result is Cancelled.
            if (configItems.Count != 0 && !partialUpdate ||
                configItems.Count != 0 & partialUpdate && WallReinforcementCreator.PartialUpdateVM.UpdateFabricSheet)
            {
                foreach (var item in configItems)
                {
                    _fabricSheetType = RebarCreator.GetFabricSheetType(_doc, item.RebarBarType);

                    var areaFSheetType = RebarCreator.GetFabricAreaType(_doc);

                    // With no matching sheet type, choosing Cancel returns Cancelled. Any other
                    // answer stops the loop and still reports success for the areas made so far.
                    if (_fabricSheetType is null)
                    {
                        var result = MessageGenerator.ShowFabricSheetWarningCancel(owner.ToString());
                        if (result == TaskDialogResult.Cancel)
                            return Result.Cancelled;
                        else
                            break;
                    }

                    FabricSheetCreator fsheetCreator = null;
                    // The subtransaction is rolled back, so whatever building the wall data does
                    // to the document is undone. Only the values computed on fsheetCreator are
                    // kept.
                    using (var st = new SubTransaction(_doc))
                    {
                        st.Start();

                        // A zero exterior cover means the item is measured from the interior side.
                        _layerSide = item.ExteriorCover.IsZero() ?
                            LayerSideName.Internal : LayerSideName.External;
                        fsheetCreator = new FabricSheetCreator(new WallDataCollector(_wall, _layerInfo,
                            _layerSide, commonSettings.RemoveInserts),
                            item, _fabricSheetType, commonSettings);
                        fsheetCreator.GetPerimeterCurvesAndStartPt();

                        st.RollBack();
                    }

                    DocumentContainer container = GlobalToolHelper.DocContainer;
                    // Pending changes are committed and a fresh transaction is opened before the
                    // area is created.
                    if (container.Transaction.HasStarted())
                    {
                        container.CommitTransaction(false, false);
                        container.StartTransaction("FabricArea transaction");
                    }

                    var fabricArea = RebarCreator.CreateFabricSheetArea(_doc,
                            _wall, fsheetCreator.LayoutLoops, fsheetCreator.SheetDirection,
                            fsheetCreator.OriginPt, areaFSheetType.Id, _fabricSheetType.Id);

                    // A null area aborts the whole run, and CreateRebar then returns an empty
                    // list.
                    if (fabricArea is null)
                    {
                        return Result.Failed;
                    }

                    fabricArea.FabricLocation = fsheetCreator.SheetLocation;
                    fabricArea.LapSplicePosition = item.LapSplicePosition;

                    // An invalid offset is skipped, leaving the area's cover offset as it was
                    // created.
                    if (fabricArea.IsCoverOffsetValid(fsheetCreator.AdditionalOffset))
                    {
                        fabricArea.CoverOffset = fsheetCreator.AdditionalOffset;
                    }

                    // Commits the area with its location and cover before alignment and lap
                    // lengths are set. Any exception in the next block returns Failed.
                    container.CommitTransaction(false, false);
                    container.StartTransaction("FabricArea modify transaction");

                    try
                    {
                        fabricArea.MajorSheetAlignment = fsheetCreator.HorLayoutRule;
                        fabricArea.MinorSheetAlignment = fsheetCreator.VerLayoutRule;

                        if (fabricArea.IsValidMajorLapSplice(item.MajorLapSpliceLength))
                        {
                            fabricArea.MajorLapSpliceLength = item.MajorLapSpliceLength;
                        }
                        if (fabricArea.IsValidMinorLapSplice(item.MinorLapSpliceLength))
                        {
                            fabricArea.MinorLapSpliceLength = item.MinorLapSpliceLength;
                        }
                    }
                    catch
                    {
                        return Result.Failed;
                    }

                    // Partition assignment happens only for a non-blank, valid name. Exceptions
                    // from the assignment are swallowed so that numbering cannot stop area
                    // creation.
                    string errorMessage = Localization.GetString("labelInvalidName", "Invalid name");
                    if (!string.IsNullOrWhiteSpace(_partitionName) &&
                        NumberingSchema.IsValidPartitionName(_partitionName, out errorMessage))
                    {
                        try
                        {
                            _rebarNrSchema.AssignElementsToSequence(new HashSet<ElementId>()
                            { fabricArea?.Id }, _partitionName);
                        }
                        catch
                        {
                        }
                    }

                    if (fabricArea is not null)
                    {
                        FabricOwners.Add(owner);
                        _fabricAreas.Add(fabricArea);
                    }
                }
                // Also reached after the loop is left through the missing-sheet-type prompt.
                return Result.Succeeded;
            }
            else
                return Result.Cancelled;
        }
    }
}
