// Stand-in for Revit's API: the ribbon (tabs, panels, buttons, pulldowns, stacks, separators).
// Images are System.Drawing images here (Revit takes WPF ImageSources, which Mono cannot load).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Autodesk.Revit.UI
{
    public enum RibbonItemType
    {
        PushButton,
        PulldownButton,
        SplitButton,
    }

    public enum ContextualHelpType
    {
        None,
        Url,
        ChmFile,
        ContextId,
    }

    public partial class ContextualHelp
    {
        public ContextualHelp(ContextualHelpType helpType, string helpPath)
        {
            HelpType = helpType;
            HelpPath = helpPath;
        }

        public ContextualHelpType HelpType { get; }
        public string HelpPath { get; }
    }

    public abstract partial class RibbonItemData
    {
        protected RibbonItemData(string name, string text)
        {
            Name = name;
            Text = text;
        }

        public string Name { get; }
        public string Text { get; set; }
        public string ToolTip { get; set; }
        public string LongDescription { get; set; }
        public Image Image { get; set; }
        public Image LargeImage { get; set; }
        public ContextualHelp ContextualHelp { get; private set; }
        public void SetContextualHelp(ContextualHelp help) => ContextualHelp = help;
    }

    public partial class PushButtonData : RibbonItemData
    {
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name, text)
        {
            AssemblyName = assemblyName;
            ClassName = className;
        }

        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
    }

    public partial class PulldownButtonData : RibbonItemData
    {
        public PulldownButtonData(string name, string text) : base(name, text) { }
    }

    public partial class RibbonItem
    {
        internal RibbonItem(RibbonItemData data, RibbonItemType type)
        {
            Name = data.Name;
            ItemText = data.Text;
            ToolTip = data.ToolTip;
            LongDescription = data.LongDescription;
            Image = data.Image;
            LargeImage = data.LargeImage;
            ContextualHelp = data.ContextualHelp;
            ItemType = type;
        }

        public string Name { get; }
        public string ItemText { get; set; }
        public string ToolTip { get; set; }
        public string LongDescription { get; set; }
        public Image Image { get; set; }
        public Image LargeImage { get; set; }
        public bool Visible { get; set; } = true;
        public bool Enabled { get; set; } = true;
        public RibbonItemType ItemType { get; }
        public ContextualHelp ContextualHelp { get; private set; }
        public void SetContextualHelp(ContextualHelp help) => ContextualHelp = help;
        public ContextualHelp GetContextualHelp() => ContextualHelp;
    }

    public partial class PushButton : RibbonItem
    {
        internal PushButton(PushButtonData data) : base(data, RibbonItemType.PushButton)
        {
            AssemblyName = data.AssemblyName;
            ClassName = data.ClassName;
        }

        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
    }

    public partial class PulldownButton : RibbonItem
    {
        private readonly List<RibbonEntry> _entries = new List<RibbonEntry>();

        internal PulldownButton(PulldownButtonData data) : base(data, RibbonItemType.PulldownButton) { }

        /// <summary>Stand-in: the buttons and separators of the pulldown, in order.</summary>
        public IReadOnlyList<RibbonEntry> Entries => _entries;

        public PushButton AddPushButton(PushButtonData data)
        {
            var button = new PushButton(data);
            _entries.Add(new RibbonEntry(button));
            return button;
        }

        public void AddSeparator() => _entries.Add(RibbonEntry.Separator);

        public IList<PushButton> GetItems() => _entries.Where(e => e.Items.Count == 1).Select(e => (PushButton)e.Items[0]).ToList();
    }

    /// <summary>
    /// Stand-in: one place of a panel or pulldown, in order: a separator, a single item or a stack
    /// of two or three items. Revit keeps this layout internally; the host prints it.
    /// </summary>
    public class RibbonEntry
    {
        internal static readonly RibbonEntry Separator = new RibbonEntry();

        private RibbonEntry()
        {
            Items = new List<RibbonItem>();
        }

        internal RibbonEntry(params RibbonItem[] items)
        {
            Items = items.ToList();
        }

        public bool IsSeparator => Items.Count == 0;
        public bool IsStack => Items.Count > 1;
        public IReadOnlyList<RibbonItem> Items { get; }
    }

    public partial class RibbonPanel
    {
        private readonly List<RibbonEntry> _entries = new List<RibbonEntry>();

        internal RibbonPanel(string tabName, string name)
        {
            TabName = tabName;
            Name = name;
            Title = name;
        }

        public string TabName { get; }
        public string Name { get; }
        public string Title { get; set; }
        public bool Visible { get; set; } = true;
        public bool Enabled { get; set; } = true;

        /// <summary>Stand-in: the panel's places in order.</summary>
        public IReadOnlyList<RibbonEntry> Entries => _entries;

        public RibbonItem AddItem(RibbonItemData data)
        {
            var item = Create(data);
            _entries.Add(new RibbonEntry(item));
            return item;
        }

        public IList<RibbonItem> AddStackedItems(RibbonItemData data1, RibbonItemData data2)
        {
            return AddStack(data1, data2);
        }

        public IList<RibbonItem> AddStackedItems(RibbonItemData data1, RibbonItemData data2, RibbonItemData data3)
        {
            return AddStack(data1, data2, data3);
        }

        public void AddSeparator() => _entries.Add(RibbonEntry.Separator);

        public IList<RibbonItem> GetItems() => _entries.SelectMany(e => e.Items).ToList();

        private IList<RibbonItem> AddStack(params RibbonItemData[] data)
        {
            var items = data.Select(Create).ToArray();
            _entries.Add(new RibbonEntry(items));
            return items;
        }

        private RibbonItem Create(RibbonItemData data)
        {
            if (GetItems().Any(i => i.Name == data.Name))
                throw new ArgumentException("An item with this name already exists in the panel.", nameof(data));

            switch (data)
            {
                case PushButtonData push:
                    return new PushButton(push);
                case PulldownButtonData pulldown:
                    return new PulldownButton(pulldown);
                default:
                    throw new ArgumentException("Unknown ribbon item data.", nameof(data));
            }
        }
    }
}
