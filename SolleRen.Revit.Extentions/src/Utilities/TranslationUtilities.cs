namespace SolleRen.Revit.Extentions.Utilities
{
    /// <summary>
    /// Localized texts of this library.
    /// </summary>
    public static class TranslationUtilities
    {
        /// <summary>
        /// The text of the key in the current language, or the default when the key has none.
        /// </summary>
        public static string GetText(string key, string defaultValue)
        {
            return Ac.Mui.Localization.GetString(key, defaultValue);
        }
    }
}
