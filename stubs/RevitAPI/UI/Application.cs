// Stand-in for Revit's API: the add-in entry points (external applications and commands).
using System.Collections;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public enum Result
    {
        Failed = -1,
        Succeeded = 0,
        Cancelled = 1,
    }

    public partial class UIApplication
    {
    }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public partial class ExternalCommandData
    {
        /// <summary>Stand-in: the host builds the command data for the button it presses.</summary>
        public ExternalCommandData(UIApplication application)
        {
            Application = application;
        }

        public UIApplication Application { get; }
    }

    /// <summary>
    /// The application as an external application sees it at start-up: the ribbon.
    /// </summary>
    public partial class UIControlledApplication
    {
        private readonly List<string> _tabs = new List<string>();
        private readonly List<RibbonPanel> _panels = new List<RibbonPanel>();

        /// <summary>The tabs created, in order (stand-in: for the host to print the ribbon).</summary>
        public IReadOnlyList<string> Tabs => _tabs;

        public void CreateRibbonTab(string tabName)
        {
            if (string.IsNullOrEmpty(tabName))
                throw new System.ArgumentException("The tab name is empty.", "tabName");
            if (_tabs.Contains(tabName))
                throw new System.ArgumentException("A tab with this name already exists.", "tabName");
            _tabs.Add(tabName);
        }

        public RibbonPanel CreateRibbonPanel(string tabName, string panelName)
        {
            if (!_tabs.Contains(tabName))
                throw new System.ArgumentException("No tab with this name exists.", "tabName");
            if (_panels.Exists(p => p.TabName == tabName && p.Name == panelName))
                throw new System.ArgumentException("A panel with this name already exists in the tab.", "panelName");
            var panel = new RibbonPanel(tabName, panelName);
            _panels.Add(panel);
            return panel;
        }

        public List<RibbonPanel> GetRibbonPanels(string tabName)
        {
            return _panels.FindAll(p => p.TabName == tabName);
        }
    }
}

namespace Autodesk.Revit.DB
{
    public partial class ElementSet : IEnumerable
    {
        private readonly List<Element> _elements = new List<Element>();

        public int Size => _elements.Count;
        public bool IsEmpty => _elements.Count == 0;
        public void Insert(Element element) => _elements.Add(element);
        public IEnumerator GetEnumerator() => _elements.GetEnumerator();
    }
}
