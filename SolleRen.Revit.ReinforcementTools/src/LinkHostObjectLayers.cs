/*
 * Opens modal windows that link host types (wall types, or beam and column family instances) to
 * reinforcement configuration and returns a Revit command Result. Each method gets the
 * configuration for the document from the caller's callback and preselects the entry that matches
 * the first selected element. It then builds the window, sets its title, binds its settings to a
 * settings file, attaches the tracker helper and shows it. Only a dialog result of true gives
 * Succeeded. The wall method also refreshes the multi-host framing form after the dialog closes.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using SolleRen.ElementUtils;
using SolleRen.Revit.ReinforcementTools.Forms.WallReinforcement.WallLink;
using SolleRen.Revit.ReinforcementTools.RebarHost.ViewModel;
using SolleRen.Revit.ReinforcementTools.RebarHost.ViewModelHybrid;
using SolleRen.Revit.FramingExtensions4D.Classes.Framing;
using SolleRen.Revit.ReinforcementTools.RebarHost;
using SolleRen.Revit.ReinforcementTools.Forms.BeamReinforcement.BeamLink;
using SolleRen.Common.UI;
using SolleRen.DataAnalytics.GoogleAnalytics;

namespace SolleRen.Revit.ReinforcementTools
{
    public static class LinkHostObjectLayers
    {
        public static Result ShowWallLinkWindow(UIDocument uiDoc, string windowTitle,
            Func<Document, ReinforcementHostTypesConfig> getLinkInfoCallback)
        {
            // Failed is the default, so a dialog that returns false or null reports failure.
            var result = Result.Failed;
            
            var containerWallLinksInfo = getLinkInfoCallback(uiDoc.Document);
            var selWalls = SelectionUtils.GetElementsFromSelection(uiDoc);
            HostObjectAttrbutesAndLayerInfo selectedLinkInfo = null;
            // Only the first selected element is checked, and only if it is a Wall; with no
            // selection or another element type, selectedLinkInfo stays null and the window opens
            // with nothing preselected.
            if (selWalls.Count > 0 && selWalls[0] is Wall wall)
                selectedLinkInfo = containerWallLinksInfo.FindInConfig(wall.WallType);

            var window = new Config(uiDoc.Document, containerWallLinksInfo, selectedLinkInfo);
            window.SetTitle(windowTitle);
            // All three methods pass the same file name, so the wall, beam and column windows read
            // and write one shared settings file.
            ConfigurabelWindowSettingsAutomatic.BindWindowSettingsToFile(window, "HostLinkWindowSettings.xml", true, true);
            Ga4TrackerHelper.AttachGATrakcingToWindow(window, true);
            var dialogResult = window.ShowDialog();
            if (dialogResult is true) result = Result.Succeeded;
            
            // This runs once ShowDialog has returned, whether the dialog was confirmed or
            // cancelled.
            FramingServices.MultiHostFramingService.RefreshCheckFreamingsForm(uiDoc.Document);
            
            return result;
        }

        public static Result ShowBeamLinkWindow(UIDocument uiDoc, string windowTitle,
            Func<Document, StructuralType, RebarHostTypesConfig> getLinkInfoCallback)
        {
            var result = Result.Failed;
            
            // The callback gets StructuralType.Beam here; the column method is the same except
            // that it passes StructuralType.Column.
            var containerWallLinksInfo = getLinkInfoCallback(uiDoc.Document, StructuralType.Beam);
            var selWalls = SelectionUtils.GetElementsFromSelection(uiDoc);
            RebarHostAndConfigInfoVM selectedLinkInfo = null;
            // Beams and columns are matched by FamilyInstance rather than by type, so a selected
            // wall or any other element leaves nothing preselected.
            if (selWalls.Count > 0 && selWalls[0] is FamilyInstance familyInstance)
                selectedLinkInfo = containerWallLinksInfo.FindInConfig(familyInstance);

            var window = new LinkWindow(containerWallLinksInfo, selectedLinkInfo);
            window.SetTitle(windowTitle);
            ConfigurabelWindowSettingsAutomatic.BindWindowSettingsToFile(window, "HostLinkWindowSettings.xml", true, true);
            Ga4TrackerHelper.AttachGATrakcingToWindow(window, true);
            var dialogResult = window.ShowDialog();
            if (dialogResult is true) result = Result.Succeeded;
            return result;
        }

        public static Result ShowColumnLinkWindow(UIDocument uiDoc, string windowTitle,
            Func<Document, StructuralType, RebarHostTypesConfig> getLinkInfoCallback)
        {
            var result = Result.Failed;
            
            // Unlike the wall method, the beam and column methods don't refresh the framing form
            // after the dialog closes.
            var containerWallLinksInfo = getLinkInfoCallback(uiDoc.Document, StructuralType.Column);
            var selWalls = SelectionUtils.GetElementsFromSelection(uiDoc);
            RebarHostAndConfigInfoVM selectedLinkInfo = null;
            if (selWalls.Count > 0 && selWalls[0] is FamilyInstance familyInstance)
                selectedLinkInfo = containerWallLinksInfo.FindInConfig(familyInstance);

            var window = new LinkWindow(containerWallLinksInfo, selectedLinkInfo);
            window.SetTitle(windowTitle);
            ConfigurabelWindowSettingsAutomatic.BindWindowSettingsToFile(window, "HostLinkWindowSettings.xml", true, true);
            Ga4TrackerHelper.AttachGATrakcingToWindow(window, true);
            var dialogResult = window.ShowDialog();
            if (dialogResult is true) result = Result.Succeeded;
            return result;
        }
    }
}
