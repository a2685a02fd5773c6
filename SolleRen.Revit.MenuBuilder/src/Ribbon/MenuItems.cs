using System;
using System.Collections.Generic;

namespace SolleRen.Revit.MenuBuilder.Ribbon
{
    /// <summary>
    /// One item of a ribbon panel as the menu describes it, before it is built.
    /// </summary>
    public interface IMenuItem
    {
        string Name { get; }
    }

    /// <summary>
    /// A push button that runs an external command class.
    /// </summary>
    public class PushMenuItem : IMenuItem
    {
        public PushMenuItem(Type commandType)
        {
            Name = commandType.Name;
            ClassName = commandType.FullName;
        }

        public string Name { get; }
        public string ClassName { get; }
    }

    /// <summary>
    /// A separator between items; its name only identifies it in the menu.
    /// </summary>
    public class SeparatorMenuItem : IMenuItem
    {
        public SeparatorMenuItem(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>
    /// Two or three items stacked in one place of the panel.
    /// </summary>
    public class StackMenuItem : IMenuItem
    {
        public string Name { get; set; }
        public List<IMenuItem> Items { get; set; } = new List<IMenuItem>();
    }

    /// <summary>
    /// A pulldown button holding push buttons and separators.
    /// </summary>
    public class PullDownMenuItem : IMenuItem
    {
        public PullDownMenuItem(string name, string toolTip, List<IMenuItem> items, bool showImage)
        {
            Name = name;
            ToolTip = toolTip;
            Items = items ?? new List<IMenuItem>();
            ShowImage = showImage;
        }

        public string Name { get; }
        public string ToolTip { get; }
        public List<IMenuItem> Items { get; }
        public bool ShowImage { get; }
    }

    /// <summary>
    /// Creates the menu items that a menu builder builds.
    /// </summary>
    public class Menu
    {
        private readonly MenuBuilder _menuBuilder;

        public Menu(MenuBuilder menuBuilder)
        {
            _menuBuilder = menuBuilder;
        }

        /// <summary>A push button for the command class; its name is the class name.</summary>
        public IMenuItem CreatePushItem<TCommand>() where TCommand : Autodesk.Revit.UI.IExternalCommand
        {
            return new PushMenuItem(typeof(TCommand));
        }

        public IMenuItem CreateSeparator(string name = null)
        {
            return new SeparatorMenuItem(name);
        }

        public IMenuItem CreateStackMenuItem(StackMenuItem stackMenuItem)
        {
            return stackMenuItem;
        }

        /// <summary>
        /// A pulldown; an empty tooltip takes the localized "&lt;name&gt;Tooltip", and showImage gives it
        /// the image "&lt;name&gt;16".
        /// </summary>
        public IMenuItem CreatePullDownItem(string name, string toolTip, List<IMenuItem> items, bool showImage)
        {
            return new PullDownMenuItem(name, toolTip, items, showImage);
        }
    }
}
