using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace Ac.Products
{
    /// <summary>
    /// A product package as described by the package data file (Package.xml) that ships beside the
    /// add-in's assembly: its definition, parameters and components.
    /// </summary>
    public class Package
    {
        public const string FileName = "Package.xml";

        public PackageDefinition Definition { get; private set; }
        public ParameterCollection Parameters { get; private set; }
        public ComponentCollection Components { get; private set; }
        public int VersionMinor { get; private set; }

        /// <summary>Folder of the package data file.</summary>
        public string Folder { get; private set; }

        internal XElement Element { get; private set; }

        /// <summary>
        /// Loads the package data file that lies beside the calling assembly; null when there is none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Package Load()
        {
            var folder = Path.GetDirectoryName(Assembly.GetCallingAssembly().Location);
            return Load(Path.Combine(folder ?? string.Empty, FileName));
        }

        /// <summary>
        /// Loads the package data file at the path; null when the file does not exist.
        /// </summary>
        public static Package Load(string path)
        {
            if (!File.Exists(path))
                return null;

            var root = XDocument.Load(path).Root;
            return new Package
            {
                Element = root,
                Folder = Path.GetDirectoryName(Path.GetFullPath(path)),
                Definition = new PackageDefinition((string)root.Attribute("Id"), (string)root.Attribute("Name")),
                VersionMinor = (int?)root.Attribute("VersionMinor") ?? 0,
                Parameters = new ParameterCollection(root),
                Components = new ComponentCollection(root.Elements("Component").Select(c => new Component(c))),
            };
        }
    }

    public class PackageDefinition
    {
        public PackageDefinition(string id, string name)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; }
        public string Name { get; }
    }

    /// <summary>
    /// Named string parameters of a package or a component.
    /// </summary>
    public class ParameterCollection
    {
        private readonly Dictionary<string, string> _values;

        internal ParameterCollection(XElement owner)
        {
            _values = owner.Elements("Parameter").ToDictionary(p => (string)p.Attribute("Name"), p => (string)p.Attribute("Value"));
        }

        /// <summary>The parameter's value, or null when it is not set.</summary>
        public string GetValue(string name)
        {
            return name != null && _values.TryGetValue(name, out var value) ? value : null;
        }

        public string this[string name] => GetValue(name);
    }

    public class ComponentCollection
    {
        private readonly List<Component> _components;

        internal ComponentCollection(IEnumerable<Component> components)
        {
            _components = components.ToList();
        }

        /// <summary>The component with the id (case-insensitive), or null.</summary>
        public Component GetComponent(string id)
        {
            return _components.FirstOrDefault(c => string.Equals(c.Definition.Id, id, StringComparison.OrdinalIgnoreCase));
        }
    }

    /// <summary>
    /// One component (one add-in) of a package.
    /// </summary>
    public class Component
    {
        internal Component(XElement element)
        {
            Definition = new ComponentDefinition((string)element.Attribute("Id"), (string)element.Attribute("Name"));
            DisplayName = (string)element.Attribute("DisplayName") ?? Definition.Name;
            Parameters = new ParameterCollection(element);
        }

        public ComponentDefinition Definition { get; }
        public string DisplayName { get; }
        public ParameterCollection Parameters { get; }
    }

    public class ComponentDefinition
    {
        public ComponentDefinition(string id, string name)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; }
        public string Name { get; }
    }
}
