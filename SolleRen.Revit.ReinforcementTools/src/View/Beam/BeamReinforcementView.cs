/*
 * Runs the beam reinforcement configuration window and wires its extra controls through the static
 * _shower field and its Form. The section-shape handlers set a filter on the window's
 * configuration manager and record the chosen shape for analytics. The link setup finds the first
 * selected beam in the link information and adds a link button and a link panel. It also
 * subscribes to the link panel's configuration choice and to settings updates. Saving persists the
 * panel's configuration inside a transaction run by a modeless task executor, and a beam type
 * change checks the matching section toggle.
 */
using Ac.Mui;
using SolleRen.CommonControls.UI.TreeConfiguration;
using SolleRen.CommonControls.UI.TreeConfiguration.Classes;
using SolleRen.DataAnalytics.GoogleAnalytics;
using SolleRen.ElementUtils;
using SolleRen.Revit.FramingExtensions4D.Forms.HostLink;
using SolleRen.Revit.ReinforcementTools.ConfigUtilities;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Events;
using SolleRen.Revit.ReinforcementTools.Forms.BeamReinforcement;
using SolleRen.Revit.ReinforcementTools.Forms.BeamReinforcement.BeamLink;
using SolleRen.Revit.ReinforcementTools.RebarHost;
using SolleRen.Revit.ReinforcementTools.RebarHost.ViewModel;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace SolleRen.Revit.ReinforcementTools.View.Beam
{
    public class BeamReinforcementView : TMainWindow2Shower<BeamReinforcementViewVm>
    {
        /// <summary>
        /// Shared by every static handler below; each of them reads the window's Form or
        /// ConfigManager through it.
        /// </summary>
        private static TMainWindow2Shower<BeamReinforcementViewVm> _shower;

        private static Document _doc;

        public BeamReinforcementView() : base("BA74629B-F901-476B-B065-6F3F1379CCF9")
        {
        }

        /// <summary>
        /// Beam-specific template dictionaries come from the rebar helper rather than from the base
        /// class.
        /// </summary>
        protected override void SetTemplateDictionaries(TreeConfigMainWindow form)
        {
            TreeConfigWindowHelperRebar.SetBeamTemplateDictionaries(form);
        }

        /// <summary>
        /// The shape given to SetFilter and the one stored in OwnerInfo are the same enum value, so
        /// the analytics owner info follows the active filter.
        /// </summary>
        private static void RectButtonChecked(object sender, RoutedEventArgs e)
        {
            ((BeamReinforcementConfigurationManager)_shower.ConfigManager).SetFilter(SectionShape.Rect);
            Ga4TrackerHelper.OwnerInfo = SectionShape.Rect.ToString();
        }

        private static void LRightButtonChecked(object sender, RoutedEventArgs e)
        {
            ((BeamReinforcementConfigurationManager)_shower.ConfigManager).SetFilter(SectionShape.LRight);
            Ga4TrackerHelper.OwnerInfo = SectionShape.LRight.ToString();
        }

        private static void TInvertButtonChecked(object sender, RoutedEventArgs e)
        {
            ((BeamReinforcementConfigurationManager)_shower.ConfigManager).SetFilter(SectionShape.TInvertSym);
            Ga4TrackerHelper.OwnerInfo = SectionShape.TInvertSym.ToString();
        }

        private static void AddLinkElementControls(Autodesk.Revit.UI.UIDocument uiDoc)
        {
            // Link information for all beam-type rebar hosts in the current document, used both
            // for the lookup below and by the panel.
            var rebcHandlerConfig = RebarHostTypesConfig.GetAllLinkInfo(uiDoc.Document, StructuralType.Beam);

            var selected = SelectionUtils.GetElementsFromSelection(uiDoc);

            RebarHostAndConfigInfoVM alreadyConfigured = null;

            // Only the first selected element is checked, and only when it is a FamilyInstance;
            // otherwise alreadyConfigured stays null when it is passed to the panel.
            if (selected.Count > 0 && (selected[0] is FamilyInstance))
            {
                alreadyConfigured = rebcHandlerConfig.FindInConfig(selected[0] as FamilyInstance);
            }

            var grdSettingsPlaceholder = new HostLinkButton(Ac.Mui.Localization.GetString("labelLinkBeam","Link Beam"));

            LinkElementData pp = new LinkElementData(rebcHandlerConfig, alreadyConfigured);
            // Choosing a configuration in the link panel selects the configuration with the same
            // name in cbConfigsA.
            pp.RebarConfigInfo.ConfigurationSelected += HandleLinkBeamConfigurationChanged;

            // The panel's visibility follows the link button's IsExpanded value through the
            // converter.
            var nb = new Binding
            {
                Source = grdSettingsPlaceholder,
                Path = new PropertyPath("IsExpanded"),
                Converter = new Wpf.Extensions.Converters.BoolToVisibleOrHidden(),
            };



            pp.SetBinding(UIElement.VisibilityProperty,nb);


            _shower.Form.gridForCustomControlsAfterMenu.Children.Add(grdSettingsPlaceholder);

            // The grid is reduced to a single column so the link panel fills its width.
            _shower.Form.SecondRowGridPlaceholder.ColumnDefinitions.Clear();
            _shower.Form.SecondRowGridPlaceholder.ColumnDefinitions.Add(new ColumnDefinition());

            _shower.Form.SecondRowGridPlaceholder.Children.Add(pp);
            _shower.Form.SecondRowGridPlaceholder.MaxHeight = 250;

            // Settings updates with a beam type change check the matching section toggle in
            // payloadChanged.
            RebarEventAggregator.EventAggregator.GetEvent<UpdateSettingsEvent>().Subscribe(payloadChanged);
        }

        private static void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            // Saving only acts when the first child of the second-row grid is the link panel.
            if (_shower.Form.SecondRowGridPlaceholder.Children[0] is LinkElementData)
            {
                try
                {
                    // The null-conditional call means nothing is persisted when no executor is
                    // returned for this name.
                    Common.Excecutors.AppDomainBasedStatic.TaskExecutor.GetModellesTaskExecutor("SolleRen.Revit.Extentions.Modeless_Task_Executor")?.Invoke(new Action(() =>
                    {
                        // The transaction opens before Persist so that its changes can be
                        // committed.
                        Revit.Extentions.InsertElements.GlobalTransaction.StartTransaction();
                        try
                        {
                            ((LinkElementData)_shower.Form.SecondRowGridPlaceholder.Children[0]).ConfigVM.Persist();
                        }
                        catch (Exception ex)
                        {
                            // A failed Persist is reported in a message box, and the commit below
                            // still runs.
                            MessageBox.Show(ex.Message);
                        }
                        Revit.Extentions.InsertElements.GlobalTransaction.CommitTransaction();
                    }));
                }
                catch
                {

                }
            }
        }

        private static void HandleLinkBeamConfigurationChanged(object sender, RebarConfigurationSelectedEventArgs eventArgs)
        {
            // Find the config with this name, and fire it at the UI cbConfigsA 

            var currentConfigName = _shower.Form.cbConfigsA.Items.OfType<ReinforcementParameters.Model.Beam.BeamReinforcementConfig>().FirstOrDefault(x => x.ConfigurationName == eventArgs.ConfigName);

            // With no matching entry, the current selection is left unchanged.
            if (currentConfigName != null)
            {
                _shower.Form.cbConfigsA.SelectedItem = currentConfigName;
            }

        }

        /// <summary>
        /// Only payloads with BeamTypeChanged set are handled. The new section type is read from
        /// the host info view model, and the toggle for that shape is checked. Setting IsChecked to
        /// true raises that toggle's Checked event. Shapes other than the three listed leave every
        /// toggle unchanged.
        /// </summary>
        private static void payloadChanged(UpdateSettingsPayload payload)
        {
            if (payload.BeamTypeChanged)
            {
                RebarHostInfoVM vM = ((FrameworkElement)(_shower.Form.SecondRowGridPlaceholder.Children[0] as LinkElementData).HostTypeInformation).DataContext as RebarHostInfoVM;

                if (vM.BType == SectionShape.Rect)
                {
                    ((ToggleButton)(_shower.Form.FirstRowDockPlaceholder.Children[0] as BeamSectionConfig).RectButton).IsChecked = true;
                }
                else if (vM.BType == SectionShape.LRight)
                {
                    ((ToggleButton)(_shower.Form.FirstRowDockPlaceholder.Children[0] as BeamSectionConfig).LRightButton).IsChecked = true;
                }
                else if (vM.BType == SectionShape.TInvertSym)
                {
                    ((ToggleButton)(_shower.Form.FirstRowDockPlaceholder.Children[0] as BeamSectionConfig).TInvertButton).IsChecked = true;
                }
            }
        }
    }
}
