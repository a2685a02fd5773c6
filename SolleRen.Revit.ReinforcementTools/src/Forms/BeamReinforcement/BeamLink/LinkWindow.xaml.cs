using System.Windows;
using System.Windows.Input;
using Localization = Ac.Mui.Localization;
using SolleRen.Revit.ReinforcementTools.RebarHost;
using SolleRen.Revit.ReinforcementTools.RebarHost.ViewModel;
using SolleRen.Wpf.Preload;

namespace SolleRen.Revit.ReinforcementTools.Forms.BeamReinforcement.BeamLink
{
    /// <summary>
    /// Dialog linking beam or column types to reinforcement configurations. OK stores the links on
    /// the types (inside the caller's open transaction) and closes with true.
    /// </summary>
    public partial class LinkWindow : Window
    {
        public LinkWindow(RebarHostTypesConfig config, RebarHostAndConfigInfoVM selectedInfo)
        {
            Preloader.Load();
            InitializeComponent();
            OkButton.Content = Localization.GetString("buttonOK", "OK");
            CancelButton.Content = Localization.GetString("buttonCancel", "Cancel");
            LinkData = new LinkElementData(config, selectedInfo);
            LinkDataPlaceholder.Content = LinkData;

            // Help (F1) opens the online help page.
            var helpCommand = new CommandBinding(ApplicationCommands.Help);
            helpCommand.CanExecute += (s, e) => e.CanExecute = true;
            helpCommand.Executed += (s, e) => Ac.Gui.Controls.HttpLinkLauncher.OpenLink(Utilities.AppDomainUtils.ConfigAppDomain.GetHelpUrl());
            CommandBindings.Add(helpCommand);
        }

        public LinkElementData LinkData { get; }

        public void SetTitle(string title)
        {
            Title = title;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            LinkData.ConfigVM?.Persist();
            DialogResult = true;
        }
    }
}
