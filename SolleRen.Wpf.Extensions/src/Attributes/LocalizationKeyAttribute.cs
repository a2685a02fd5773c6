using System;

namespace SolleRen.Wpf.Extensions.Attributes
{
    /// <summary>
    /// Names the localization key (and the text used when the key has no translation) that shows
    /// an enum member or a property in the UI.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public class LocalizationKeyAttribute : Attribute
    {
        public LocalizationKeyAttribute(string key, string defaultValue)
        {
            Key = key;
            DefaultValue = defaultValue;
        }

        public string Key { get; }

        public string DefaultValue { get; }
    }
}
