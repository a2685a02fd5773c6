using Autodesk.Revit.UI;
using SolleRen.CommonControls.UI.TreeConfiguration;
using SolleRen.CommonControls.UI.TreeConfiguration.Classes;
using SolleRen.Revit.ReinforcementTools.ConfigUtilities;
using SolleRen.Revit.ReinforcementTools.Enums;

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

            return base.CreateConfigManager(uiApp, repository);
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
