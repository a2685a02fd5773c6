/*
 * Turns a property group name into a localized label through Ac.Mui.Localization, but only for
 * three known names and only when the language is not "en".
 */
namespace SolleRen.Revit.Extentions.Common.Controls
{
    public class ListViewFieldsTranslation
    {
        public static string TranslateGroupField(string value)
        {
            if (Ac.Mui.Localization.Language == "en")
            {
                return value;
            }
            if (value == "Identity Data")
            {
                return Ac.Mui.Localization.GetString("labelIdentityData", "Identity Data.");
            }
            if (value == "Other")
            {
                return Ac.Mui.Localization.GetString("labelOther", "Other.");
            }
            if (value == "Graphics")
            {
                return Ac.Mui.Localization.GetString("labelGraphics", "Graphics.");
            }
            // Any other group name, such as "Constraints", is returned unchanged.
            return value;
        }
    }
}
