using System.Windows.Controls;

namespace SolleRen.CommonControls.LoadFamilies;

/// <summary>
/// Interaction logic for MultiSelectItemsControlListView.xaml
/// </summary>
public partial class MultiSelectItemsControlListView : UserControl
{
    /// <summary>
    /// Loads the paired XAML; named elements are null before this call.
    /// </summary>
    public MultiSelectItemsControlListView()
    {
        InitializeComponent();
    }
}
