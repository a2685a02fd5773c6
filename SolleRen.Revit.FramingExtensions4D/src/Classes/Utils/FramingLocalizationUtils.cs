namespace SolleRen.Revit.FramingExtensions4D.Classes.Utils
{
    /// <summary>
    /// Localized strings of the framing tools: looked up in this assembly's MUI resource, whichever
    /// assembly asks.
    /// </summary>
    public static class FramingLocalizationUtils
    {
        /// <summary>
        /// The string of the key, or null when the key has none.
        /// </summary>
        public static string GetString(string key)
        {
            return GetString(key, null);
        }

        /// <summary>
        /// The string of the key, or the default value when the key has none.
        /// </summary>
        public static string GetString(string key, string defaultValue)
        {
            return Ac.Mui.Localization.GetString(typeof(FramingLocalizationUtils).Assembly, key, defaultValue);
        }
    }
}
