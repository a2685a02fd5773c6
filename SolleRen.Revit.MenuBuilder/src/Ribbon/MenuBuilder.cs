using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Autodesk.Revit.UI;

namespace SolleRen.Revit.MenuBuilder.Ribbon
{
    /// <summary>
    /// Builds a ribbon panel from menu items. Captions and tooltips come from the text callback
    /// (keys "&lt;name&gt;" and "&lt;name&gt;Tooltip"), images from the image callback (keys
    /// "&lt;name&gt;16" and "&lt;name&gt;32") and every push button gets the help link as its
    /// contextual help.
    /// </summary>
    public class MenuBuilder
    {
        private readonly UIControlledApplication _application;
        private readonly string _assemblyPath;
        private readonly Func<string, string> _getText;
        private readonly Func<string, Bitmap> _getImage;
        private readonly Func<string> _getHelpLink;
        private readonly List<IMenuItem> _items = new List<IMenuItem>();

        public MenuBuilder(UIControlledApplication application, string assemblyPath, Func<string, string> getText,
            Func<string, Bitmap> getImage, Func<string> getHelpLink)
        {
            _application = application;
            _assemblyPath = assemblyPath;
            _getText = getText;
            _getImage = getImage;
            _getHelpLink = getHelpLink;
        }

        /// <summary>Adds an item after the ones added before.</summary>
        public void AddMenuItem(IMenuItem item)
        {
            _items.Add(item);
        }

        /// <summary>
        /// Creates the tab (unless it exists) and the panel, and puts the items on it in order.
        /// </summary>
        public RibbonPanel BuildMenu(string tabName, string panelName)
        {
            if (!_application.Tabs.Contains(tabName))
                _application.CreateRibbonTab(tabName);

            var panel = FindPanel(tabName, panelName) ?? _application.CreateRibbonPanel(tabName, panelName);
            foreach (var item in _items)
            {
                switch (item)
                {
                    case SeparatorMenuItem _:
                        panel.AddSeparator();
                        break;
                    case StackMenuItem stack:
                        AddStack(panel, stack);
                        break;
                    case PullDownMenuItem pullDown:
                        FillPullDown((PulldownButton)panel.AddItem(CreateData(pullDown)), pullDown);
                        break;
                    default:
                        panel.AddItem(CreateData(item));
                        break;
                }
            }

            return panel;
        }

        /// <summary>
        /// Shows or hides the item of that name on the panel; a name the panel does not hold is passed over.
        /// </summary>
        public void UpdateMenuItemVisibility(string tabName, string panelName, string itemName, bool visible)
        {
            var item = FindPanel(tabName, panelName)?.GetItems().FirstOrDefault(i => i.Name == itemName);
            if (item != null)
                item.Visible = visible;
        }

        private RibbonPanel FindPanel(string tabName, string panelName)
        {
            return _application.Tabs.Contains(tabName)
                ? _application.GetRibbonPanels(tabName).FirstOrDefault(p => p.Name == panelName)
                : null;
        }

        private void AddStack(RibbonPanel panel, StackMenuItem stack)
        {
            var data = stack.Items.Select(CreateData).ToList();
            IList<RibbonItem> items;
            if (data.Count == 2)
                items = panel.AddStackedItems(data[0], data[1]);
            else if (data.Count == 3)
                items = panel.AddStackedItems(data[0], data[1], data[2]);
            else
                throw new ArgumentException("A stack holds two or three items.", nameof(stack));

            for (int i = 0; i < items.Count; i++)
            {
                if (stack.Items[i] is PullDownMenuItem pullDown)
                    FillPullDown((PulldownButton)items[i], pullDown);
            }
        }

        private void FillPullDown(PulldownButton button, PullDownMenuItem pullDown)
        {
            foreach (var item in pullDown.Items)
            {
                if (item is SeparatorMenuItem)
                    button.AddSeparator();
                else
                    button.AddPushButton((PushButtonData)CreateData(item));
            }
        }

        private RibbonItemData CreateData(IMenuItem item)
        {
            RibbonItemData data;
            switch (item)
            {
                case PushMenuItem push:
                    data = new PushButtonData(push.Name, _getText(push.Name) ?? push.Name, _assemblyPath, push.ClassName)
                    {
                        ToolTip = _getText(push.Name + "Tooltip"),
                        Image = _getImage(push.Name + "16"),
                        LargeImage = _getImage(push.Name + "32"),
                    };
                    data.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, _getHelpLink()));
                    return data;
                case PullDownMenuItem pullDown:
                    return new PulldownButtonData(pullDown.Name, _getText(pullDown.Name) ?? pullDown.Name)
                    {
                        ToolTip = string.IsNullOrEmpty(pullDown.ToolTip) ? _getText(pullDown.Name + "Tooltip") : pullDown.ToolTip,
                        Image = pullDown.ShowImage ? _getImage(pullDown.Name + "16") : null,
                    };
                default:
                    throw new ArgumentException("This item cannot stand alone on a panel: " + item?.Name, nameof(item));
            }
        }
    }
}
