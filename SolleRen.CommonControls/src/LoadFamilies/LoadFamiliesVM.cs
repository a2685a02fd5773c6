using System.Collections.ObjectModel;
using System.Windows.Input;
using Localization = Ac.Mui.Localization;
using SolleRen.Wpf.Extensions.Base;

namespace SolleRen.CommonControls.LoadFamilies;

/// <summary>
/// The families of the library folder, each with a check box.
/// </summary>
public class LoadFamiliesVM : BindableBase
{
    public LoadFamiliesVM(string libraryFolder)
    {
        LibraryFolder = libraryFolder;
        SelectAllCommand = new RelayCommandWithRS(_ => SetAll(true));
        SelectNoneCommand = new RelayCommandWithRS(_ => SetAll(false));
    }

    public string LibraryFolder { get; }

    public ObservableCollection<LibraryFamilyItem> Items { get; } = new ObservableCollection<LibraryFamilyItem>();

    public ICommand SelectAllCommand { get; }

    public ICommand SelectNoneCommand { get; }

    public string SelectAllText => Localization.GetString("buttonSelectAll", "Select all");

    public string SelectNoneText => Localization.GetString("buttonSelectNone", "Select none");

    private void SetAll(bool selected)
    {
        foreach (var item in Items)
        {
            item.IsSelected = selected;
        }
    }
}

/// <summary>
/// One family file of the library.
/// </summary>
public class LibraryFamilyItem : BindableBase
{
    private bool _isSelected;

    public LibraryFamilyItem(string filePath, string displayName)
    {
        FilePath = filePath;
        DisplayName = displayName;
    }

    public string FilePath { get; }

    public string DisplayName { get; }

    public bool IsSelected
    {
        get => _isSelected;
        set => SetProperty(ref _isSelected, value);
    }
}
