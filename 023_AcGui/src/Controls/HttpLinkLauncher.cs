using System;
using System.Diagnostics;

namespace Ac.Gui.Controls
{
    /// <summary>
    /// Opens web links in the user's browser.
    /// </summary>
    public static class HttpLinkLauncher
    {
        /// <summary>
        /// Opens an http or https link with the system's link handler; anything else is passed over.
        /// Returns whether the handler was started.
        /// </summary>
        public static bool OpenLink(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
                return false;

            try
            {
                Process.Start(new ProcessStartInfo(uri.AbsoluteUri) { UseShellExecute = true });
                return true;
            }
            catch (Exception ex) when (ex is System.ComponentModel.Win32Exception || ex is InvalidOperationException)
            {
                return false;
            }
        }
    }
}
