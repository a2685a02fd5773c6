using System;
using System.Windows;
using System.Windows.Controls;
using SolleRen.Common.Model;
using SolleRen.Revit.ReinforcementTools.Events;

namespace SolleRen.Revit.ReinforcementTools.Forms.BeamReinforcement.BeamLink
{
    /// <summary>
    /// The combo box that links a host type to a configuration (DataContext: a RebarHostConfigVM).
    /// Closing its list raises ConfigurationSelected with the name of the configuration shown.
    /// </summary>
    public class LinkConfigurationSelector : ComboBox
    {
        public delegate void ConfigurationSelectedEventHandler(object sender, RebarConfigurationSelectedEventArgs args);

        /// <summary>
        /// Bubbles, so the panel or window holding the selector can handle it too.
        /// </summary>
        public static readonly RoutedEvent ConfigurationSelectedEvent = EventManager.RegisterRoutedEvent(
            nameof(ConfigurationSelected), RoutingStrategy.Bubble, typeof(ConfigurationSelectedEventHandler),
            typeof(LinkConfigurationSelector));

        public event ConfigurationSelectedEventHandler ConfigurationSelected
        {
            add => AddHandler(ConfigurationSelectedEvent, value);
            remove => RemoveHandler(ConfigurationSelectedEvent, value);
        }

        protected override void OnDropDownClosed(EventArgs e)
        {
            base.OnDropDownClosed(e);
            if (SelectedItem is DisplayModel selectedConfig)
            {
                RaiseEvent(new RebarConfigurationSelectedEventArgs(ConfigurationSelectedEvent, this, selectedConfig.Name));
            }
        }
    }
}
