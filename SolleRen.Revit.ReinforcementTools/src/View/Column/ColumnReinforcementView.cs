using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.UI;
using SolleRen.CommonControls.UI.TreeConfiguration;
using SolleRen.CommonControls.UI.TreeConfiguration.Classes;
using SolleRen.Repository.Repositories.Implementations;
using SolleRen.Revit.ReinforcementTools.ConfigUtilities;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Forms.ColumnReinforcement;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;

namespace SolleRen.Revit.ReinforcementTools.View.Column
{
    /// <summary>
    /// The column reinforcement configuration window. ShowForm(uiApp, title, null) opens it on the
    /// saved column configurations (the configurator); ShowForm(uiApp, title, repository, false,
    /// true, owner) opens it on the one configuration of existing reinforcement, at the node of the
    /// bars picked (modify).
    /// </summary>
    public class ColumnReinforcementView : TMainWindow2Shower<ColumnReinforcementViewVm>
    {
        public ColumnReinforcementView() : base("6D0C2F0B-3C57-4E0A-9C83-5E2B7A3D41C6")
        {
        }

        protected override ConfigurationManagerBase CreateConfigManager(UIApplication uiApp, object repository)
        {
            if (repository == null)
            {
                repository = ColumnReinforcementRepository.GetRepository(uiApp.ActiveUIDocument.Document);
            }

            return new ColumnReinforcementConfigurationManager((ConfigurationRepository<ColumnReinforcementConfig>)repository);
        }

        /// <summary>
        /// The configurator's section shape buttons in the window's first row, one for each shape the
        /// link window offers columns: the one checked shows only the configurations of its shape (the
        /// tree follows the shape of the one selected), and a new configuration takes it. The window
        /// opens on the shape of its default configuration.
        /// </summary>
        protected override void OnFormCreated(UIApplication uiApp, TreeConfigMainWindow form)
        {
            if (!ConfigManager.IsFileBased)
            {
                return;
            }

            var manager = (ColumnReinforcementConfigurationManager)ConfigManager;
            var shown = (manager.DefaultConfiguration as ColumnReinforcementConfig)?.BType ?? SectionShape.Rect;
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 0, 0, 5) };
            foreach (var shape in new[] { SectionShape.Rect, SectionShape.Round })
            {
                var button = new RadioButton { Content = shape.ToString(), GroupName = "ColumnSection", Padding = new Thickness(8, 2, 8, 2), Margin = new Thickness(0, 0, 5, 0) };
                button.Checked += (s, e) =>
                {
                    manager.SetFilter(shape);
                    form.cbConfigsA.SelectedItem = manager.VisibleConfigurations.Cast<object>().FirstOrDefault();
                };
                button.IsChecked = shape == shown;
                buttons.Children.Add(button);
            }

            form.FirstRowDockPlaceholder.Children.Add(buttons);
        }

        protected override void SetTemplateDictionaries(TreeConfigMainWindow form)
        {
            TreeConfigWindowHelperRebar.SetColumnTemplateDictionaries(form);
        }

        /// <summary>
        /// The node of the bar group the owner names; the cover node for any other owner.
        /// </summary>
        protected override string GetNodeTag(object owner)
        {
            switch (owner)
            {
                case OwnerProperty.ColumnMainBar:
                    return "Main";
                case OwnerProperty.ColumnStirrup:
                    return "Stirrup";
                case OwnerProperty.ColumnCorbel:
                    return "Corbel";
                default:
                    return null;
            }
        }
    }
}
