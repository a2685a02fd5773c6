/*
 * Dialog window for editing a reinforcement host-type configuration. The document-taking
 * constructor binds one config object to the window and to the embedded LinkWallData panel. OK
 * persists that config and closes with a true result, Cancel closes with false, and the Help
 * command opens a help URL.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SolleRen.Revit.ReinforcementTools.RebarHost;
using SolleRen.Revit.ReinforcementTools.RebarHost.ViewModelHybrid;
using SolleRen.Wpf.Preload;
using SolleRen.Wpf.Styles.CustomTemplates.LayoutTemplate;
using Autodesk.Revit.DB;

namespace SolleRen.Revit.ReinforcementTools.Forms.WallReinforcement.WallLink;

/// <summary>
///     Interaction logic for Config.xaml
/// </summary>
public partial class Config
{
    public Config()
    {
        // Runs before InitializeComponent, so its effect is in place before the XAML markup is
        // loaded.
        Preloader.Load();
        InitializeComponent();
        // Binds the standard Help command, F1 by default, to this window; CanHelpExecute always
        // enables it.
        var helpCommand = new CommandBinding(ApplicationCommands.Help);
        helpCommand.CanExecute += CanHelpExecute;
        helpCommand.Executed += HelpExecuted;
        CommandBindings.Add(helpCommand);
    }

    /// <summary>
    /// XmlIgnore keeps the Revit document out of XML serialization.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore] public Document ProjectDocument { get; set; }


    public void SetTitle(string title)
    {
        Title = title;
    }

    /// <summary>
    /// Chains to the parameterless constructor first, so preloading, XAML loading and the help
    /// binding all happen before the config is assigned to both DataContext and
    /// LinkWallData.ConfigVm.
    /// </summary>
    public Config(Document doc, ReinforcementHostTypesConfig config,
        HostObjectAttrbutesAndLayerInfo selectedType = null) : this()
    {
        DataContext = config;
        LinkWallData.ConfigVm = config;
        LinkWallData.SelectedType = selectedType;
        ProjectDocument = doc;
        // Set after the chained constructor, so it overrides any width given in the XAML.
        Width = 1300;
    }

    private void OkButton_Click(object sender, RoutedEventArgs e)
    {
        // Persist runs only when a config was supplied; the dialog still closes with a true result
        // either way.
        if (LinkWallData.ConfigVm != null) LinkWallData.ConfigVm.Persist();

        DialogResult = true;
        Close();
    }

    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
        Close();
    }

    private void CanHelpExecute(object sender, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = true;
    }

    private void HelpExecuted(object sender, ExecutedRoutedEventArgs e)
    {
        Ac.Gui.Controls.HttpLinkLauncher.OpenLink(Utilities.AppDomainUtils.ConfigAppDomain.GetHelpUrl());
    }
}
