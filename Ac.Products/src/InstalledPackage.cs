using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Ac.Products
{
    /// <summary>
    /// What is installed of a package: its language and installed components, as the package
    /// data file's Installation element records them.
    /// </summary>
    public class InstalledPackageBase
    {
        public string Id { get; internal set; }
        public string Name { get; internal set; }
        public string Language { get; internal set; }
        public InstalledComponentCollection InstalledComponents { get; internal set; }
    }

    public class InstalledComponent
    {
        public InstalledComponent(string id)
        {
            Id = id;
        }

        public string Id { get; }
    }

    public class InstalledComponentCollection
    {
        private readonly List<InstalledComponent> _components;

        internal InstalledComponentCollection(IEnumerable<InstalledComponent> components)
        {
            _components = components.ToList();
        }

        /// <summary>The installed component with the id (case-insensitive), or null.</summary>
        public InstalledComponent GetInstalledComponent(string id)
        {
            return _components.FirstOrDefault(c => string.Equals(c.Id, id, StringComparison.OrdinalIgnoreCase));
        }
    }

    public static class InstalledPackageAnalizer
    {
        /// <summary>
        /// The installation of the package that holds the assembly: null when the assembly does not
        /// lie in the package's folder or the package records no installation.
        /// </summary>
        public static InstalledPackageBase GetInstalledPackage(Package package, string assemblyPath)
        {
            if (package == null || string.IsNullOrEmpty(assemblyPath))
                return null;

            var assemblyFolder = Path.GetDirectoryName(Path.GetFullPath(assemblyPath));
            if (!string.Equals(assemblyFolder, package.Folder, StringComparison.OrdinalIgnoreCase))
                return null;

            var installation = package.Element.Element("Installation");
            if (installation == null)
                return null;

            return new InstalledPackageBase
            {
                Id = package.Definition.Id,
                Name = package.Definition.Name,
                Language = (string)installation.Attribute("Language") ?? "en",
                InstalledComponents = new InstalledComponentCollection(
                    installation.Elements("InstalledComponent").Select(c => new InstalledComponent((string)c.Attribute("Id")))),
            };
        }
    }
}
