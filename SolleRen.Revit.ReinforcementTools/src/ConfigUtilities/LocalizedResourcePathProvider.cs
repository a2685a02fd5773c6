using System.Globalization;
using System.Resources;
using SolleRen.Revit.ReinforcementTools.Properties;

namespace SolleRen.Revit.ReinforcementTools.ConfigUtilities;

/// <summary>
/// Where the images of the settings pages are, and their names for the UI language.
/// </summary>
public static class LocalizedResourcePathProvider
{
    private const string ImagePathBase = "pack://application:,,,/SolleRen.Revit.ReinforcementTools;component\\Resources\\";

    public static string GetImagePathBase()
    {
        return ImagePathBase;
    }

    /// <summary>
    /// French and Japanese have their own images, listed in ResourcesFr and ResourcesJa under the
    /// English file name. Any other UI language, and an image with no localized entry, gets the
    /// English file.
    /// </summary>
    public static string GetLocalizedFileName(string file)
    {
        ResourceManager resources = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName switch
        {
            "fr" => ResourcesFr.ResourceManager,
            "ja" => ResourcesJa.ResourceManager,
            _ => null
        };
        return resources?.GetString(file) ?? file;
    }

    public static string GetLocalizedString(string key, string def)
    {
        return Ac.Mui.Localization.GetString(key, def);
    }
}
