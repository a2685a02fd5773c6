using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Ac.Mui.Descriptors;

namespace Ac.Mui
{
    /// <summary>
    /// Localized strings of the add-in's assemblies. Each assembly ships its strings as a resource
    /// whose name ends with ".MuiResource"; a lookup without an assembly uses the calling assembly's.
    /// </summary>
    public static class Localization
    {
        private static string _language = "en";

        /// <summary>
        /// Language code of the strings served ("en", "fr", ...).
        /// </summary>
        public static string Language
        {
            get => _language;
            set => _language = string.IsNullOrWhiteSpace(value) ? "en" : value;
        }

        /// <summary>
        /// The string of the calling assembly for the key, or null when it has none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetString(string key)
        {
            return GetString(Assembly.GetCallingAssembly(), key, (string)null);
        }

        /// <summary>
        /// The string of the calling assembly for the key, or the default value when it has none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetString(string key, string defaultValue)
        {
            return GetString(Assembly.GetCallingAssembly(), key, defaultValue);
        }

        /// <summary>
        /// The string of the given assembly for the key, or the default value when it has none.
        /// </summary>
        public static string GetString(Assembly assembly, string key, string defaultValue)
        {
            if (string.IsNullOrEmpty(key))
                return defaultValue;

            return MuiResourceDescriptor.For(assembly).GetString(key, Culture) ?? defaultValue;
        }

        /// <summary>
        /// The string of the given assembly for the key, formatted with the arguments.
        /// </summary>
        public static string GetString(Assembly assembly, string key, object[] arguments)
        {
            var format = GetString(assembly, key, (string)null);
            if (format == null)
                return null;

            return arguments == null || arguments.Length == 0 ? format : string.Format(format, arguments);
        }

        /// <summary>
        /// Sets the text of the container and of every control in it from the strings of the
        /// container's assembly, keyed by control name. Controls without a string keep their text.
        /// </summary>
        public static void SetControlsText(Control container)
        {
            if (container == null)
                return;

            var assembly = container.GetType().Assembly;
            var text = GetString(assembly, container.Name, (string)null);
            if (text != null)
                container.Text = text;

            foreach (Control control in container.Controls)
                SetControlsText(control);
        }

        private static CultureInfo Culture
        {
            get
            {
                try
                {
                    return CultureInfo.GetCultureInfo(Language);
                }
                catch (CultureNotFoundException)
                {
                    return CultureInfo.InvariantCulture;
                }
            }
        }
    }
}
