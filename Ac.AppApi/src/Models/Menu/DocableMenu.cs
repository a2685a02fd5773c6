using System;
using System.Collections.Generic;

namespace Ac.AppApi.Models.Menu
{
    /// <summary>
    /// The menu an add-in offers to the dockable application launcher: groups of command items.
    /// </summary>
    [Serializable]
    public class DocableMenu
    {
        public List<DocableMenuGroup> MenuGroups { get; } = new List<DocableMenuGroup>();
    }

    [Serializable]
    public class DocableMenuGroup
    {
        public DocableMenuGroupDefinition Definition { get; } = new DocableMenuGroupDefinition();
        public List<DockableMenuItem> MenuItems { get; } = new List<DockableMenuItem>();
    }

    [Serializable]
    public class DocableMenuGroupDefinition
    {
        public string Text { get; set; }
    }

    /// <summary>
    /// One command of the menu: the launcher creates ClassName from AssemblyPath and runs it.
    /// </summary>
    [Serializable]
    public class DockableMenuItem
    {
        public DockableMenuItem(string id, string text, string assemblyPath, string className, byte[] image)
        {
            Id = id;
            Text = text;
            AssemblyPath = assemblyPath;
            ClassName = className;
            Image = image;
        }

        public string Id { get; }
        public string Text { get; }
        public string AssemblyPath { get; }
        public string ClassName { get; }
        public byte[] Image { get; }
        public string ToolTip { get; set; }
    }
}
