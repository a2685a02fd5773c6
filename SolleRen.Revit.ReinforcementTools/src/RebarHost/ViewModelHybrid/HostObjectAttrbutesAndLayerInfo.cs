/*
 * Keeps a host type's extended info together with one view model per layer of its compound
 * structure, built from the layers that HostObjectProfileUtilities.GetAllLayers returns. The
 * constructor builds everything fresh. Update rebuilds the type info and then calls UpdateLayers,
 * which reuses any existing layer view model matched by FindInConfig so that its settings carry
 * over. For roof types, layers without a layer object or material are left out. Exceptions in
 * several steps are caught and ignored, so a failure leaves the current state in place rather than
 * propagating.
 */
using Ac.Revit.Framing4D.UI.ViewModels;
using SolleRen.CompoundStructureExtensions.Classes;
using SolleRen.CompoundStructureExtensions.Utilities;
using SolleRen.Revit.FramingExtensions4D.NewFolder;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;
using SolleRen.Revit.ReinforcementTools.Services;
using Ac.Mui;
using Autodesk.Revit.DB;
using SolleRen.Common.Model;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;


namespace SolleRen.Revit.ReinforcementTools.RebarHost.ViewModelHybrid
{
    public class HostObjectAttrbutesAndLayerInfo : INotifyPropertyChanged
    {
        public HostObjAttributesInfoExtended ReinforcementHostTypeInfo { get; set; }

        public List<HostObjectLayerConfigVM> LayerInfo { get; set; }
        /// <summary>
        /// Parameterless constructor for serialization
        /// </summary>
        public HostObjectAttrbutesAndLayerInfo()
        {

        }

        /// <summary>
        /// With a null type both properties stay null. A later UpdateLayers then finds no matches,
        /// because FindInConfig returns null, and creates a new view model for every layer.
        /// </summary>
        public HostObjectAttrbutesAndLayerInfo(HostObjAttributes reinforcementHostType)
        {
            if (reinforcementHostType != null)
            {
                ReinforcementHostTypeInfo = new HostObjAttributesInfoExtended(reinforcementHostType, false);
                FillLayerData(reinforcementHostType);
            }
        }

        public void FillLayerData(HostObjAttributes reinforcementHostType)
        {
            // Replaces any earlier list outright, so settings held by earlier layer view models
            // are not carried over here, unlike in UpdateLayers.
            LayerInfo = new List<HostObjectLayerConfigVM>();

            List<CompoundStructureLayerInfo> layers = HostObjectProfileUtilities.GetAllLayers(reinforcementHostType);
            if (layers != null)
            {
                foreach (CompoundStructureLayerInfo csl in layers)
                {
                    // Only roof types are filtered. A null csl is not skipped and is still passed
                    // to the view model constructor. If the check throws, the layer is kept.
                    if (reinforcementHostType is RoofType)
                    {
                        try
                        {
                            if (csl != null)
                            {
                                if (csl.Layer == null || csl.Layer.MaterialId == ElementId.InvalidElementId)
                                {
                                    continue;
                                }
                            }
                        }
                        catch
                        {

                        }
                    }

                    LayerInfo.Add(new HostObjectLayerConfigVM(reinforcementHostType.Document, csl));
                }
            }
        }

        public void Update(HostObjAttributes reinforcementHostType,
            List<PersistableMaterial> allProjectMaterials = null,
            List<Common.Model.DisplayModel> allReinforcementConfigurations = null)
        {
            try
            {
                if (reinforcementHostType != null)
                {
                    // Falls back to false when there is no previous info, which matches the value
                    // the constructor passes.
                    bool centerlineIsInCoreLayer = false;
                    if (ReinforcementHostTypeInfo != null)
                    {
                        centerlineIsInCoreLayer = ReinforcementHostTypeInfo.CurtainWallCenterlineIsInCoreLayer;
                    }
                    // The type info is rebuilt before the layers. LayerInfo still holds the
                    // previous list at this point, and UpdateLayers needs that list to find
                    // matches.
                    ReinforcementHostTypeInfo = new HostObjAttributesInfoExtended(reinforcementHostType, centerlineIsInCoreLayer);
                    UpdateLayers(reinforcementHostType, allProjectMaterials, allReinforcementConfigurations);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Builds a new list rather than editing LayerInfo, because FindInConfig searches the old
        /// list while the loop runs.
        /// </summary>
        public void UpdateLayers(HostObjAttributes reinforcementHostType,
            List<PersistableMaterial> allProjectMaterials,
            List<Common.Model.DisplayModel> allReinforcementConfigurations)
        {

            List<CompoundStructureLayerInfo> layers = HostObjectProfileUtilities.GetAllLayers(reinforcementHostType);

            List<HostObjectLayerConfigVM> result = new List<HostObjectLayerConfigVM>();

            if (layers != null)
            {
                foreach (CompoundStructureLayerInfo csl in layers)
                {
                    // Uses the same roof filter as FillLayerData, so both paths produce the same
                    // set of layers.
                    if (reinforcementHostType is RoofType)
                    {
                        try
                        {
                            if (csl != null)
                            {
                                if (csl.Layer == null || csl.Layer.MaterialId == ElementId.InvalidElementId)
                                {
                                    continue;
                                }
                            }
                        }
                        catch
                        {

                        }
                    }

                    // A match keeps the existing view model object, so per-layer choices such as
                    // its configuration GUID survive a refresh of the host type.
                    HostObjectLayerConfigVM existingLayer = FindInConfig(reinforcementHostType.Document, csl);
                    if (existingLayer == null)
                    {
                        result.Add(new HostObjectLayerConfigVM(reinforcementHostType.Document, csl));
                    }
                    else
                    {
                        // Re-reads the layer data into the reused view model. The material list
                        // may be null when Update was called without it.
                        existingLayer.Init(reinforcementHostType.Document, csl, allProjectMaterials);
                        UpdateConfigurationName(allReinforcementConfigurations, existingLayer);
                        result.Add(existingLayer);
                    }
                }
            }

            // Old view models with no matching current layer are dropped. For example, if the type
            // went from three layers to two, only the two matched or new entries remain.
            LayerInfo = result;

        }

        private static void UpdateConfigurationName(List<Common.Model.DisplayModel> allReinforcementConfigurations, HostObjectLayerConfigVM existingLayer)
        {
            try
            {
                // A blank GUID or a missing configuration list leaves the name untouched.
                if (!string.IsNullOrWhiteSpace(existingLayer.ConfigurationGUID) &&
                    allReinforcementConfigurations != null)
                {
                    var config = allReinforcementConfigurations.Find(x => x.Id == existingLayer.ConfigurationGUID);
                    if (config != null)
                    {
                        existingLayer.ConfigurationName = config.Name;
                    }
                    else
                    {
                        // The referenced configuration no longer exists, so the layer is reset to
                        // "-1" and shown with the localized "None" label.
                        existingLayer.ConfigurationGUID = "-1";
                        existingLayer.ConfigurationName = Localization.GetString("ListItemNone", "-- None --");
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Returns null when csl is null, when no entry matches, or when the search throws, for
        /// example while LayerInfo is still null.
        /// </summary>
        public HostObjectLayerConfigVM FindInConfig(Document doc, CompoundStructureLayerInfo csl)
        {
            HostObjectLayerConfigVM result = null;

            try
            {
                if (csl != null)
                {
                    result = LayerInfo.Find(x => LayerComparer.IsEqual(doc, x, csl));
                }
            }
            catch
            {

            }

            return result;
        }

        public event PropertyChangedEventHandler PropertyChanged;

    }
}
