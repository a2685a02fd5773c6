using System.Windows;
using System.Windows.Controls;
using SolleRen.CommonControls.UI.TreeConfiguration.Classes.Interfaces;

namespace SolleRen.CommonControls.UI.TreeConfiguration
{
    /// <summary>
    /// Picks the template of a tab by its TAG: the resource with that key, looked up from the tab
    /// upwards, so the dictionaries merged into the window are searched.
    /// </summary>
    public class TabTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is ITreeViewTabProvider tab && !string.IsNullOrEmpty(tab.TAG) && container is FrameworkElement element)
            {
                return element.TryFindResource(tab.TAG) as DataTemplate;
            }

            return base.SelectTemplate(item, container);
        }
    }
}
