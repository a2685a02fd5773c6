using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media.Imaging;
using Localization = Ac.Mui.Localization;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace SolleRen.CommonControls.LoadFamilies;

/// <summary>
/// Loads families from the family library into the active document: the family files (*.rfa)
/// found under the library folder are listed, the user checks the ones to load, and they are
/// loaded inside the caller's open transaction.
/// </summary>
public class LoadFramingTypesFromLibraryService
{
    private static readonly Regex YearAndUnitSystemStart =
        new Regex(@"^\s*(?:(?:19|20)\d\d[\s_\-]*)?(?:(?:Metric|Imperial)[\s_\-]*)?", RegexOptions.IgnoreCase);

    private readonly UIApplication _uiApp;
    private readonly Transaction _transaction;
    private readonly Uri _iconUri;
    private bool _removeYearAndUnitSystem;

    /// <summary>
    /// functionUrl is the address of the online library; it is kept for the caller, while the
    /// families themselves are read from the library folder (SetPathToFamilyLibraryDatabase).
    /// iconUri is the window's icon.
    /// </summary>
    public LoadFramingTypesFromLibraryService(UIApplication uiApp, Transaction transaction, string functionUrl, Uri iconUri)
    {
        _uiApp = uiApp;
        _transaction = transaction;
        FunctionUrl = functionUrl;
        _iconUri = iconUri;
    }

    public string FunctionUrl { get; }

    public string PathToFamilyLibraryDatabase { get; private set; }

    /// <summary>
    /// Shows "2024_Metric_Column" as "Column": a leading year and a leading unit system are left
    /// out of the names shown.
    /// </summary>
    public void RemoveYearAndMetricSystemFromDisplayNameStart()
    {
        _removeYearAndUnitSystem = true;
    }

    public void SetPathToFamilyLibraryDatabase(string folderPath)
    {
        PathToFamilyLibraryDatabase = folderPath;
    }

    /// <summary>
    /// loadAll true loads every family of the library without asking. Succeeded when at least one
    /// family was loaded; Cancelled when the user cancels or the library has no family; Failed
    /// when no chosen family could be loaded.
    /// </summary>
    public Result LoadFamiliesFromLibrary(bool loadAll)
    {
        var title = Localization.GetString("cLoadFamilies", "Load Families");
        var viewModel = new LoadFamiliesVM(PathToFamilyLibraryDatabase);
        if (!string.IsNullOrEmpty(PathToFamilyLibraryDatabase) && Directory.Exists(PathToFamilyLibraryDatabase))
        {
            foreach (var file in Directory.GetFiles(PathToFamilyLibraryDatabase, "*.rfa", SearchOption.AllDirectories).OrderBy(x => x, StringComparer.OrdinalIgnoreCase))
            {
                viewModel.Items.Add(new LibraryFamilyItem(file, GetDisplayName(file)) { IsSelected = loadAll });
            }
        }

        if (viewModel.Items.Count == 0)
        {
            TaskDialog.Show(title, Localization.GetString("messageNoFamiliesInLibrary", "No families were found in the family library:") + Environment.NewLine + PathToFamilyLibraryDatabase);
            return Result.Cancelled;
        }

        if (!loadAll && ShowWindow(viewModel, title) != true)
        {
            return Result.Cancelled;
        }

        var document = _uiApp.ActiveUIDocument.Document;
        var loaded = 0;
        foreach (var item in viewModel.Items.Where(x => x.IsSelected))
        {
            // A family already in the document is not loaded again (LoadFamily returns false).
            if (document.LoadFamily(item.FilePath, out Family _))
            {
                loaded++;
            }
        }

        if (viewModel.Items.Any(x => x.IsSelected) && loaded == 0)
        {
            return Result.Failed;
        }

        return loaded > 0 ? Result.Succeeded : Result.Cancelled;
    }

    /// <summary>
    /// The window is opened from here only, so that the rest of the service runs where WPF
    /// cannot (Mono).
    /// </summary>
    private bool? ShowWindow(LoadFamiliesVM viewModel, string title)
    {
        var window = new LoadFamiliesWindow(viewModel) { Title = title };
        SetIcon(window);
        return window.ShowDialog();
    }

    private string GetDisplayName(string file)
    {
        var name = Path.GetFileNameWithoutExtension(file);
        if (_removeYearAndUnitSystem)
        {
            var shortName = YearAndUnitSystemStart.Replace(name, "");
            if (shortName.Length > 0)
            {
                name = shortName;
            }
        }

        return name;
    }

    private void SetIcon(Window window)
    {
        if (_iconUri == null)
        {
            return;
        }

        try
        {
            window.Icon = new BitmapImage(_iconUri);
        }
        catch (Exception)
        {
            // An icon that cannot be read leaves the default one.
        }
    }
}
