using System.Globalization;
using System.Threading;

namespace Ac.Mui.Utils
{
    /// <summary>
    /// The host's culture, as it was when this library was first used.
    /// </summary>
    public static class Culture
    {
        private static readonly CultureInfo OriginalCulture = Thread.CurrentThread.CurrentCulture;
        private static readonly CultureInfo OriginalUiCulture = Thread.CurrentThread.CurrentUICulture;

        /// <summary>
        /// Puts the current thread back on the host's original culture and UI culture.
        /// </summary>
        public static void ResetCurrentCultureToOriginal()
        {
            Thread.CurrentThread.CurrentCulture = OriginalCulture;
            Thread.CurrentThread.CurrentUICulture = OriginalUiCulture;
        }
    }
}
