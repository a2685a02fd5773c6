using System.Globalization;
using System.Threading;

namespace SolleRen.Revit.Extentions.Common.Culture
{
    public static class CultureUtils
    {
        /// <summary>
        /// Puts the current thread's UI culture on the language ("en", "fr-FR", ...); an unknown or
        /// empty language leaves it as it is.
        /// </summary>
        public static void SetUiCulture(string language)
        {
            if (string.IsNullOrWhiteSpace(language))
                return;

            try
            {
                Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo(language);
            }
            catch (CultureNotFoundException)
            {
            }
        }
    }
}
