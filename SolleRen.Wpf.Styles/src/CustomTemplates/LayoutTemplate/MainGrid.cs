using System.Windows.Controls;

namespace SolleRen.Wpf.Styles.CustomTemplates.LayoutTemplate
{
    /// <summary>
    /// The root grid of a configuration page: a plain Grid with the page margin.
    /// </summary>
    public class MainGrid : Grid
    {
        public MainGrid()
        {
            Margin = new System.Windows.Thickness(5);
        }
    }
}
