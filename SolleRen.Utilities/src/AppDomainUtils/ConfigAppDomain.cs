using System;
using Ac.Products;

namespace SolleRen.Utilities.AppDomainUtils
{
    /// <summary>
    /// Settings that the tools loaded into one Revit session share through the application domain:
    /// language, product names, help address and the running component's name.
    /// </summary>
    public static class ConfigAppDomain
    {
        private const string Prefix = "SolleRen.";
        private const string LanguageKey = Prefix + "Language";
        private const string ProductKey = Prefix + "Product";
        private const string SubProductKey = Prefix + "SubProduct";
        private const string HelpUrlKey = Prefix + "HelpUrl";
        private const string ComponentNameKey = Prefix + "ComponentName";
        private const string HelpAddressKey = Prefix + "HelpAddress.";

        public static void InitAppDomain(string language, string product, string subProduct, string helpUrl, string componentDisplayName)
        {
            Set(LanguageKey, language);
            Set(ProductKey, product);
            Set(SubProductKey, subProduct);
            Set(HelpUrlKey, helpUrl);
            Set(HelpAddressKey + componentDisplayName, helpUrl);
        }

        /// <summary>The language set for the session, or the fallback when none is set.</summary>
        public static string GetDesiredLanguage(string fallback)
        {
            var language = Get(LanguageKey);
            return string.IsNullOrWhiteSpace(language) ? fallback : language;
        }

        public static void SetComponentName(string name) => Set(ComponentNameKey, name);

        public static string GetComponentName() => Get(ComponentNameKey);

        /// <summary>The help address set for the component, or null.</summary>
        public static string GetHelpAdress(Component component) => component == null ? null : Get(HelpAddressKey + component.DisplayName);

        /// <summary>The help address of the tool that started last, or null.</summary>
        public static string GetHelpUrl() => Get(HelpUrlKey);

        private static void Set(string key, string value) => AppDomain.CurrentDomain.SetData(key, value);

        private static string Get(string key) => AppDomain.CurrentDomain.GetData(key) as string;
    }
}
