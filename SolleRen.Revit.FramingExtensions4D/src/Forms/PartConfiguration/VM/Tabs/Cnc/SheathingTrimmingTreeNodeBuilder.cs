/*
 * Builds the tree node for sheathing trimming settings and keeps its tabs in step with the
 * configuration's item list. A builder is made with ForTreeConfigMainWindow, then given visibility
 * settings, an image folder, the configuration and a shared AddRemoveConfigurationTabBuilder, and
 * Provide creates one tab per configuration item. The add and remove buttons on each tab call back
 * into AddTab and RemoveTab through weak actions. These change the configuration list, the node's
 * tab list and the window's tab control together, so the three stay aligned. The configuration and
 * the tab builder must be set before Provide is called.
 */
using System;
using SolleRen.CommonControls.UI.TreeConfiguration;
using SolleRen.CommonControls.UI.TreeConfiguration.Classes;
using SolleRen.CommonControls.UI.TreeConfiguration.Classes.Interfaces;
using SolleRen.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;
using SolleRen.Revit.FramingExtensions4D.Classes.Utils;
using SolleRen.Wpf.Extensions.EventsHandlers.WeakAction;
using SolleRen.Wpf.Extensions.ObservableCollections;
using Ac.Mui;

namespace SolleRen.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.Cnc
{
    public class SheathingTrimmingTreeNodeBuilder
    {
        private TreeConfigMainWindow _mainView;
        private SheathingTrimmingConfiguration _config;
        private AddRemoveConfigurationTabBuilder _tabBuilder;
        private string _treeImagesBasePath;
        /// <summary>
        /// Static, so the value last passed to any builder through UsingVisibilitySettings is the
        /// one every builder's Provide assigns to its node.
        /// </summary>
        private static AdvancedExportSettingsVisibility _visibilitySettings;

        private SheathingTrimmingTreeNodeBuilder(TreeConfigMainWindow mainView)
        {
            _mainView = mainView;
        }

        public static SheathingTrimmingTreeNodeBuilder ForTreeConfigMainWindow(TreeConfigMainWindow mainView)
        {
            return new SheathingTrimmingTreeNodeBuilder(mainView);
        }

        public SheathingTrimmingTreeNodeBuilder UsingVisibilitySettings(AdvancedExportSettingsVisibility settings)
        {
            _visibilitySettings = settings;
            return this;
        }

        /// <summary>
        /// Provide joins this string to the file name by plain concatenation, so it should end with
        /// its separator. For example, a folder ending in a backslash yields that folder followed
        /// by OpeningTrimmingTree.png.
        /// </summary>
        public SheathingTrimmingTreeNodeBuilder SetTabImageBasePath(string treeImagesBasePath)
        {
            _treeImagesBasePath = treeImagesBasePath;
            return this;
        }

        public SheathingTrimmingTreeNodeBuilder ForConfiguration(SheathingTrimmingConfiguration configuration)
        {
            _config = configuration;
            return this;
        }

        public SheathingTrimmingTreeNodeBuilder UsingTabBuilder(AddRemoveConfigurationTabBuilder tabBuilder)
        {
            _tabBuilder = tabBuilder;
            return this;
        }

        /// <summary>
        /// Creates a node whose tab list starts empty and which is set as its own Data. It then
        /// adds one tab per configuration item, in list order.
        /// </summary>
        public TreeViewNodeProvider Provide()
        {
            TreeViewNodeProvider nodeProvider =
                new TreeViewNodeProvider(Localization.GetString("globalCaptionSheetingTrimmingConfig", "Sheathing Trimming"), new ObservableCollectionEx<ITreeViewTabProvider>(),
                     "SheetingTrimmingConfig")
                {
                    VisibilitySettings = _visibilitySettings,
                    ImageResourceName = _treeImagesBasePath + "OpeningTrimmingTree.png"
                };
            nodeProvider.Data = nodeProvider;
            foreach (SheetingTrimmingConfig configItem in _config.ConfigItems)
            {
                nodeProvider.TabsProvider.Add(CreateTab(configItem));
            }

            return nodeProvider;
        }

        /// <summary>
        /// Reuses the shared tab builder, overwriting its actions, tag, caption, image and data
        /// before each Build. Every call therefore yields a new tab bound to the given item, whose
        /// add and remove buttons lead back to this builder's AddTab and RemoveTab.
        /// </summary>
        private ITreeViewTabProvider CreateTab(SheetingTrimmingConfig configItem)
        {
            return
                _tabBuilder.SetAddTabAction(new WeakAction<TreeViewTabProviderWithAddRemove>(AddTab, true))
                    .SetRemoveTabAction(new WeakAction<TreeViewTabProviderWithAddRemove>(RemoveTab, true))
                    .SetTagName("SheetingTrimmingConfigTab")
                    .SetDisplayName(FramingLocalizationUtils.GetString("globalCaptionSheetingTrimming", "Sheathing Trimming"))
                    .SetTabInnerImage("pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\\Forms\\PartConfiguration\\Resources\\Images\\Tabs\\CNC\\SheathingTrimming_Tab_2D.png")
                    .SetDataContext(configItem)
                    .Build();
        }

        /// <summary>
        /// Appends a copy of the clicked tab's item to the configuration, adds a matching tab at
        /// the end of the node's tab list, and selects that tab. Nothing changes when the
        /// configuration holds exactly ten items, when the window's NodeData is not a
        /// TreeViewNodeProvider, or when the copy comes back null. Any exception is caught and
        /// dropped.
        /// </summary>
        public void AddTab(TreeViewTabProviderWithAddRemove tabsProvider)
        {
            try
            {
                if (_config.ConfigItems.Count == 10)
                {
                    return;
                }
                TreeViewNodeProvider nodeProvider = _mainView.NodeData as TreeViewNodeProvider;
                if (nodeProvider == null)
                {
                    return;
                }
                SheetingTrimmingConfig clone = ObjectCopier.CloneXML(tabsProvider.Data as SheetingTrimmingConfig);
                if (clone == null)
                {
                    return;
                }
                // The copy receives a new GUID string as its Uid, so its Uid differs from the
                // source item's.
                clone.Uid = Guid.NewGuid().ToString();
                clone.ValidForLayers.InverseUtilizedLayers();
                // The item joins the configuration before its tab is built, so the count check
                // above includes it on the next click.
                _config.ConfigItems.Add(clone);
                ITreeViewTabProvider tab = CreateTab(clone);
                nodeProvider.TabsProvider.Add(tab);
                // The tab control is pointed at the node's tab list again, and the new tab is then
                // selected so the view shows it.
                _mainView.tc.ItemsSource = nodeProvider.TabsProvider;
                _mainView.tc.SelectedItem = tab;
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Removes the clicked tab and its item, then selects the tab before it. Nothing changes
        /// when the configuration holds exactly one item, so the last item cannot be removed this
        /// way, or when NodeData is not a TreeViewNodeProvider. Exceptions are caught and dropped.
        /// </summary>
        public void RemoveTab(TreeViewTabProviderWithAddRemove tabsProvider)
        {
            try
            {
                if (_config.ConfigItems.Count == 1)
                {
                    return;
                }
                TreeViewNodeProvider nodeProvider = _mainView.NodeData as TreeViewNodeProvider;
                if (nodeProvider == null)
                {
                    return;
                }
                _config.ConfigItems.Remove(tabsProvider.Data as SheetingTrimmingConfig);
                // The index is read before the removal, because afterwards IndexOf would return -1
                // for the removed tab.
                int toReturn = nodeProvider.TabsProvider.IndexOf(tabsProvider);
                nodeProvider.TabsProvider.Remove(tabsProvider);
                _mainView.tc.ItemsSource = nodeProvider.TabsProvider;
                // For example, removing the tab at index 3 selects index 2, and removing index 0
                // selects the new first tab at 0. If the tab was not in the list, -1 is set and
                // nothing is selected.
                _mainView.tc.SelectedIndex = toReturn > 0 ? toReturn - 1 : toReturn;
            }
            catch (System.Exception)
            {
            }
        }
    }
}
