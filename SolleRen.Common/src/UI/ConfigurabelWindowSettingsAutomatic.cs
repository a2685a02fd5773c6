using System;
using System.IO;
using System.Windows;
using SolleRen.Utilities.AppDomainUtils;

namespace SolleRen.Common.UI
{
    /// <summary>
    /// Keeps a window's size and place between sessions: read from an XML file under the add-in's
    /// application data folder when the window opens, written back when it closes.
    /// </summary>
    public static class ConfigurabelWindowSettingsAutomatic
    {
        /// <summary>
        /// Settings kept in the file.
        /// </summary>
        public class WindowSettings
        {
            public double Left = double.NaN;
            public double Top = double.NaN;
            public double Width = double.NaN;
            public double Height = double.NaN;
            public bool Maximized;
        }

        /// <summary>
        /// fileName is relative to the application data folder. keepSize restores width and height,
        /// keepPosition restores the place; a place that is off every screen is not restored.
        /// </summary>
        public static void BindWindowSettingsToFile(Window window, string fileName, bool keepSize, bool keepPosition)
        {
            var path = Path.Combine(ApplicationData.GetApplicationDataPath(), fileName);
            var settings = Load(path);
            if (settings != null)
            {
                Apply(window, settings, keepSize, keepPosition);
            }

            window.Closing += (s, e) => Save(window, path);
        }

        private static WindowSettings Load(string path)
        {
            try
            {
                return File.Exists(path) ? ApplicationData.DeserializeXmlWithPath<WindowSettings>(path) : null;
            }
            catch (Exception)
            {
                // A broken file is ignored; the window opens with its own size.
                return null;
            }
        }

        private static void Apply(Window window, WindowSettings settings, bool keepSize, bool keepPosition)
        {
            if (keepSize && settings.Width > 0 && settings.Height > 0)
            {
                window.SizeToContent = SizeToContent.Manual;
                window.Width = settings.Width;
                window.Height = settings.Height;
            }

            if (keepPosition && !double.IsNaN(settings.Left) && !double.IsNaN(settings.Top) && IsOnScreen(settings))
            {
                window.WindowStartupLocation = WindowStartupLocation.Manual;
                window.Left = settings.Left;
                window.Top = settings.Top;
            }

            if (keepSize && settings.Maximized)
            {
                window.WindowState = WindowState.Maximized;
            }
        }

        private static bool IsOnScreen(WindowSettings settings)
        {
            return settings.Left >= SystemParameters.VirtualScreenLeft &&
                   settings.Top >= SystemParameters.VirtualScreenTop &&
                   settings.Left < SystemParameters.VirtualScreenLeft + SystemParameters.VirtualScreenWidth &&
                   settings.Top < SystemParameters.VirtualScreenTop + SystemParameters.VirtualScreenHeight;
        }

        private static void Save(Window window, string path)
        {
            try
            {
                var bounds = window.WindowState == WindowState.Normal
                    ? new Rect(window.Left, window.Top, window.ActualWidth, window.ActualHeight)
                    : window.RestoreBounds;
                var settings = new WindowSettings
                {
                    Left = bounds.Left,
                    Top = bounds.Top,
                    Width = bounds.Width,
                    Height = bounds.Height,
                    Maximized = window.WindowState == WindowState.Maximized
                };
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                ApplicationData.SerializeXmlWithPath(settings, path);
            }
            catch (Exception)
            {
                // Not keeping the place is no reason to stop the window from closing.
            }
        }
    }
}
