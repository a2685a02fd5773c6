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
                // Windows opens links through the shell; elsewhere xdg-open hands them to the browser.
                var start = Environment.OSVersion.Platform == PlatformID.Win32NT
                    ? new ProcessStartInfo(uri.AbsoluteUri) { UseShellExecute = true }
                    : new ProcessStartInfo("xdg-open", "\"" + uri.AbsoluteUri + "\"") { UseShellExecute = false };
                Process.Start(start);
                return true;
            }
            catch (Exception ex) when (ex is System.ComponentModel.Win32Exception || ex is InvalidOperationException)
            {
                return false;
            }
        }
    }
}
