using System.Windows.Controls;

namespace SolleRen.Wpf.Styles.CustomTemplates.LayoutTemplate
{
    /// <summary>
    /// One row of a configuration page that shows a single column of content.
    /// </summary>
    public class ItemSingleColumn : ContentControl
    {
    }
}
