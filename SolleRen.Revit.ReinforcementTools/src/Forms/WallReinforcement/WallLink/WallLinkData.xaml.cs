/*
 * Panel that lists host types in ElementsListBox and shows the selected type's host info and layer
 * rows. On load it selects the first item, or SelectedType when given, and each later list
 * selection repopulates the details. Picking a configuration in a layer combo box raises the
 * bubbling ConfigurationSelected routed event carrying the configuration name. ConfigVm serves as
 * DataContext and is the object the Config dialog persists.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SolleRen.Revit.ReinforcementTools.RebarHost;
using SolleRen.Revit.ReinforcementTools.RebarHost.ViewModelHybrid;
using EventArgs = System.EventArgs;

namespace SolleRen.Revit.ReinforcementTools.Forms.WallReinforcement.WallLink;

/// <summary>
///     Interaction logic for WallLinkData.xaml
/// </summary>
public partial class WallLinkData
{
    public WallLinkData()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The same config becomes the DataContext, so XAML bindings resolve against it; selectedType
    /// is only stored here and applied in OnLoaded.
    /// </summary>
    public WallLinkData(ReinforcementHostTypesConfig config,
        HostObjectAttrbutesAndLayerInfo selectedType = null) : this()
    {
        ConfigVm = config;
        DataContext = ConfigVm;
        SelectedType = selectedType;
    }

    public HostObjectAttrbutesAndLayerInfo SelectedType { get; set; }

    public ReinforcementHostTypesConfig ConfigVm { get; set; }

    /// <summary>
    /// CLR wrapper that routes subscription through the registered routed event, so handlers can
    /// also be attached on ancestor elements as it bubbles.
    /// </summary>
    public event ConfigurationSelectedEventHandler ConfigurationSelected
    {
        add => AddHandler(ConfigurationSelectedEvent, value);
        remove => RemoveHandler(ConfigurationSelectedEvent, value);
    }

    /// <summary>
    /// Acts only when the source is a ListBox, since SelectionChanged also bubbles from nested
    /// selectors; items that aren't HostObjectAttrbutesAndLayerInfo leave the details unchanged,
    /// and exceptions are swallowed.
    /// </summary>
    private void OnTreeSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        try
        {
            if (e.Source is ListBox)
            {
                var selectedType = ElementsListBox.SelectedItem as HostObjectAttrbutesAndLayerInfo;
                if (selectedType != null)
                {
                    SelectedWallTypeInfo.DataContext = selectedType.ReinforcementHostTypeInfo;
                    LayerDetailsDataGrid.ItemsSource = selectedType.LayerInfo;
                }
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Selects index 0 first so details appear, then switches to SelectedType when one was passed
    /// in.
    /// </summary>
    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        try
        {
            ElementsListBox.SelectedIndex = 0;
            if (SelectedType != null)
                ElementsListBox.SelectedItem = SelectedType;
        }
        catch
        {
        }
    }

    /// <summary>
    /// Raises ConfigurationSelected only when the sender is a ComboBox bound to a
    /// HostObjectLayerConfigVM whose selected item is a DisplayModel; that item's Name becomes the
    /// event's ConfigName and the event bubbles from this control.
    /// </summary>
    private void HandleConfigurationSelection(object sender, EventArgs eventArgs)
    {
        var comboBox = sender as ComboBox;
        if (comboBox != null &&
            comboBox.DataContext is ReinforcementParameters.ViewModelHybrid.HostObjectLayerConfigVM &&
            comboBox.SelectedItem is SolleRen.Common.Model.DisplayModel selectedConfig)
        {
            var args = new RebarConfigurationSelectedEventArgs(ConfigurationSelectedEvent, this,
                selectedConfig.Name);
            RaiseEvent(args);
        }
    }


    #region Custom Routed Event

    public delegate void ConfigurationSelectedEventHandler(object sender,
        RebarConfigurationSelectedEventArgs args);


    /// <summary>
    /// Registered once for the type with bubble routing, so it travels from this control up through
    /// its ancestors in the element tree.
    /// </summary>
    public static readonly RoutedEvent ConfigurationSelectedEvent = EventManager.RegisterRoutedEvent(
        nameof(ConfigurationSelected), RoutingStrategy.Bubble, typeof(ConfigurationSelectedEventHandler),
        typeof(WallLinkData));


    /// <summary>
    /// Routed event arguments carrying the name of the configuration chosen in the combo box.
    /// </summary>
    public class RebarConfigurationSelectedEventArgs : RoutedEventArgs
    {
        public RebarConfigurationSelectedEventArgs(RoutedEvent routedEvent, object source, string configName) : base(
            routedEvent, source)
        {
            ConfigName = configName;
        }

        public string ConfigName { get; }
    }

    #endregion
}
