/*
 * Routed event arguments that also carry a configuration name string, fixed at construction.
 */
using System.Windows;

namespace SolleRen.Revit.ReinforcementTools.Events
{
    public class RebarConfigurationSelectedEventArgs(RoutedEvent routedEvent, object source, string configName) : RoutedEventArgs(routedEvent, source)
    {
        public string ConfigName { get; } = configName;
    }
}
