using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace Ac.Mui.Descriptors
{
    /// <summary>
    /// Describes the MUI resource of one assembly: the embedded resource whose name ends with
    /// ".MuiResource.resources". An assembly without one serves no strings.
    /// </summary>
    public class MuiResourceDescriptor
    {
        private const string Suffix = ".MuiResource.resources";
        private static readonly ConcurrentDictionary<Assembly, MuiResourceDescriptor> Descriptors = new ConcurrentDictionary<Assembly, MuiResourceDescriptor>();

        private MuiResourceDescriptor(Assembly assembly)
        {
            var resourceName = assembly.IsDynamic ? null : assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith(Suffix));
            if (resourceName != null)
            {
                BaseName = resourceName.Substring(0, resourceName.Length - ".resources".Length);
                ResourceManager = new ResourceManager(BaseName, assembly);
            }
        }

        public string BaseName { get; }

        public ResourceManager ResourceManager { get; }

        public static MuiResourceDescriptor For(Assembly assembly)
        {
            return Descriptors.GetOrAdd(assembly, a => new MuiResourceDescriptor(a));
        }

        public string GetString(string key, CultureInfo culture)
        {
            if (ResourceManager == null)
                return null;

            try
            {
                return ResourceManager.GetString(key, culture);
            }
            catch (MissingManifestResourceException)
            {
                return null;
            }
        }
    }
}
