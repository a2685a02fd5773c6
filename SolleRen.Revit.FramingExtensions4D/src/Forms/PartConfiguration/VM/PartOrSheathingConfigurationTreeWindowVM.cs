/*
 * Builds the navigation tree for a configuration window that edits either a part configuration or
 * a sheathing configuration, picking the tree layout from the runtime type of the configuration
 * object it is given. Each tree node bundles one or more tab providers whose Data points into a
 * sub-object of that configuration, so the tabs edit the configuration directly. Image folder
 * paths and initial visibility depend on the global frame host type, the steel-tool flag and the
 * open-all-tree setting. Later visibility changes come from the configuration's VisibilityChanged
 * event, and any property change on it makes every tab refresh its images through reflection.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using Ac.Mui;
using SolleRen.CollectionExtensions;
using SolleRen.CommonControls.UI.TreeConfiguration.Classes;
using SolleRen.CommonControls.UI.TreeConfiguration.Classes.Interfaces;
using SolleRen.Repository.Configuration;
using SolleRen.Revit.FramingDimensioning.UI.SheatingLayout.PartConfigurationWizard.Classes;
using SolleRen.Revit.FramingDimensioning.UI.SheatingLayout.PartConfigurationWizard.Classes.Cnc;
using SolleRen.Revit.FramingExtensions4D.Classes.DataClasses;
using SolleRen.Revit.FramingExtensions4D.Classes.Utils;
using SolleRen.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs;
using SolleRen.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.Cnc;
using SolleRen.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.F;
using SolleRen.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.L;
using SolleRen.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.Layout;
using SolleRen.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.Shared;
using SolleRen.Utilities.ErrorLogUtils;
using SolleRen.Wpf.Extensions.ObservableCollections;

namespace SolleRen.Revit.FramingExtensions4D.Forms.PartConfiguration.VM
{
    /// <summary>
    /// Generic tree window view model. T must be a reference type with a parameterless constructor
    /// implementing both XML configuration interfaces, but tree nodes are only built when the
    /// instance passed in is a PartConfigurationVM or a SheathingConfigurationVM; any other T
    /// leaves the tree without nodes from this class.
    /// </summary>
    public class PartOrSheathingConfigurationTreeWindowVM<T>
        : TreeWindowVM
            where T : class, IXmlConfiguration, IXmlConfigurationWithPersistance<T>, new()
    {
        /// <summary>
        /// Recomputed on every read, so it follows the current global state rather than the state
        /// at construction. Wall frames pick the ImagesM (steel) or Images (non-steel) tree folder
        /// under NonSheathingParts; every other host type, including floor and roof, picks
        /// ImagesFloorMetal or ImagesFloorWood. For example, a roof frame with the steel tool off
        /// resolves to the ImagesFloorWood folder.
        /// </summary>
        private static string TreeImagesBasePathPartConf => GLOBAL_STATE.FRAME_HOST_TYPE == FrameHostType.WallFrame
            ? GLOBAL_STATE.IsSteelTool()
                ? @"pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\NonSheathingParts\ImagesM\Tree\"
                : @"pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\NonSheathingParts\Images\Tree\"
            : GLOBAL_STATE.IsSteelTool()
                ? @"pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\NonSheathingParts\ImagesFloorMetal\Tree\"
                : @"pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\NonSheathingParts\ImagesFloorWood\Tree\";

        /// <summary>
        /// Same four-way choice as the part-configuration path, but for folders directly under
        /// Resources rather than under NonSheathingParts. The sheathing-configuration tree uses it.
        /// The result always ends with a backslash, so callers append only a file name.
        /// </summary>
        private static string TreeImagesBasePathSheathingConf => GLOBAL_STATE.FRAME_HOST_TYPE == FrameHostType.WallFrame
            ? GLOBAL_STATE.IsSteelTool()
                ? @"pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\ImagesM\Tree\"
                : @"pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\Images\Tree\"
            : GLOBAL_STATE.IsSteelTool()
                ? @"pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\ImagesFloorMetal\Tree\"
                : @"pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\ImagesFloorWood\Tree\";

        /// <summary>
        /// The argument defaults to null and is handed to the base constructor unchanged. The tree
        /// is then built immediately, so a fully populated view model is ready when construction
        /// returns.
        /// </summary>
        public PartOrSheathingConfigurationTreeWindowVM(T effectiveConfigurationVm = null)
            : base(effectiveConfigurationVm)
        {
            // Kept in a get-only property, so the configuration cannot be swapped later. The
            // visibility handlers and the image refresh all keep using this same instance.
            EffectiveConfigurationVm = effectiveConfigurationVm;
            // Subscribes before the tree is built. A PropertyChanged raised during InitTabs
            // therefore already reaches SettingsChanged, which then walks only the nodes that
            // exist at that moment. A null argument fails the type test, so nothing is subscribed.
            if (EffectiveConfigurationVm is INotifyPropertyChanged configurationVm)
                configurationVm.PropertyChanged += SettingsChanged;
            // Must run after EffectiveConfigurationVm is assigned, because InitTabs switches on
            // that property.
            InitTabs();
        }

        /// <summary>
        /// The configuration object being edited. Every tab's Data is a sub-object reached from it.
        /// </summary>
        public T EffectiveConfigurationVm { get; }

        /// <summary>
        /// Picks the tree builder from the configuration's runtime type, then runs one image
        /// refresh so the first images match the loaded values. Any exception is logged and
        /// swallowed. Nodes added before the failure stay in TreeNodes, so the window can open with
        /// a partial tree.
        /// </summary>
        private void InitTabs()
        {
            // Starts as visible. It gates the L, V and T connection nodes and the start/end
            // connection tabs, both when they are built and in every later visibility update.
            var isVisibleTreeOrTab = true;
            try
            {
                // Hidden only for non-wall hosts when OPEN_ALL_TREE is false. For example, a floor
                // frame with OPEN_ALL_TREE false gives false, and a wall frame gives true whatever
                // the setting.
                if (GLOBAL_STATE.FRAME_HOST_TYPE != FrameHostType.WallFrame &&
                    GLOBAL_SETTINGS.OPEN_ALL_TREE == false)
                    isVisibleTreeOrTab = false;
                // Type pattern switch on the generic value. A null configuration, or a type
                // matching neither case, falls through and adds no nodes.
                switch (EffectiveConfigurationVm)
                {
                    case PartConfigurationVM partConfigurationVm:
                        InitTabsPartConfiguration(partConfigurationVm, isVisibleTreeOrTab);
                        break;
                    case SheathingConfigurationVM sheathingConfigVm:
                        InitTabsSheathingConfiguration(sheathingConfigVm, isVisibleTreeOrTab);
                        break;
                }

                // Null sender and args are enough here because SettingsChanged ignores both. The
                // call pushes the current configuration into every tab that has a RefreshTabImages
                // method.
                SettingsChanged(null, null);
            }
            catch (Exception e)
            {
                // Errors while building the tree are logged rather than rethrown, so the
                // constructor still completes.
                ErrorLogger.LogError(e);
            }
        }

        /// <summary>
        /// Builds the part-configuration tree in a fixed order: dimensions, layout, division
        /// profile, mark, opening, L connection, V connection, end connection, T connection and CNC
        /// nailing. Most tabs are generic providers given an image folder under
        /// NonSheathingParts\Images\Tabs, but the split settings and CNC nailing tabs are dedicated
        /// types. At the end it hooks VisibilityChanged so the configuration can show or hide nodes
        /// and tabs later.
        /// </summary>
        private void InitTabsPartConfiguration(PartConfigurationVM partConfigurationVm, bool isVisibleTreeOrTab)
        {
            // Called before any tab is bound, so the display attributes exist when the tab
            // providers receive their Data.
            partConfigurationVm.InitDisplayAttributes();
            // The tab and its node share the same SheatingDimensionSettings object, so edits made
            // in the tab change the node's Data too.
            var sheathingDimensionsTab = new GenericMouseMoveChangeImageTabProviderBase("SheathingDimensionsTree_Tab1",
                Localization.GetString("globalCaptionPartDimensions"),
                $@"pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\NonSheathingParts\Images\Tabs\SheatingDimensions\",
                "SheathingDimensionsTree_Tab1")
            {
                Data = partConfigurationVm.SheatingDimensionSettings
            };
            // Prefix for non-steel tree image file names. It is "floor " or "roof " for those host
            // types and empty otherwise. Combined with the base path, a floor frame without the
            // steel tool gives ImagesFloorWood\Tree\ plus "floor paneling dimensions.png", while a
            // wall frame gives Images\Tree\ plus "paneling dimensions.png".
            string colorString = "";
            if (GLOBAL_STATE.FRAME_HOST_TYPE == FrameHostType.FloorFrame)
                colorString = "floor ";
            if (GLOBAL_STATE.FRAME_HOST_TYPE == FrameHostType.RoofFrame)
                colorString = "roof ";

            var sheathingDimensionsTabName = Localization.GetString("globalCaptionPartDimensions");
            var sheathingDimensionsTabCollection = new ObservableCollectionEx<ITreeViewTabProvider>();
            sheathingDimensionsTabCollection.Add(sheathingDimensionsTab);
            // With the steel tool on, the fixed file name is used and colorString is ignored, so
            // floor and roof differ only by folder, not by file name.
            var sheathingDimensions =
                new TreeViewNodeProvider(
                    sheathingDimensionsTabName, sheathingDimensionsTabCollection,
                    "SheatingDimensions")
                {
                    ImageResourceName = TreeImagesBasePathPartConf +
                                        (GLOBAL_STATE.IsSteelTool()
                                            ? "SheathingDimensionsTree.png"
                                            : colorString + "paneling dimensions.png"),
                    Data = partConfigurationVm.SheatingDimensionSettings
                };
            // Nodes are appended in display order, so the order of these Add calls is the order
            // shown in the tree.
            TreeNodes.Add(sheathingDimensions);

            // Caption comes from FramingLocalizationUtils with an empty second argument, while the
            // node caption below uses Localization. Both read the globalCaptionPartLayout key.
            var sheatingLayoutTab = new GenericMouseMoveChangeImageTabProviderBase(
                "SheathingLayoutTabSingleLayer", FramingLocalizationUtils.GetString("globalCaptionPartLayout", ""),
                $@"pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\NonSheathingParts\Images\Tabs\SheathingLayout\",
                "Sheathing_LayoutTree_Tab1")
            {
                Data = partConfigurationVm.SheatingLayoutSettings
            };
            var sheathingSplitSettingsTab = new SplitSettingsTabProvider();
            // A null SplitS is replaced with a fresh SplitSettings before binding, so the split
            // tab never gets settings whose SplitS is null. This writes into the configuration
            // itself, not a copy held by the tab.
            if (partConfigurationVm.SplitSettings.SplitS == null)
                partConfigurationVm.SplitSettings.SplitS = new SplitExtentions.SplitSettings();
            sheathingSplitSettingsTab.Data = partConfigurationVm.SplitSettings;
            var layoutTabName = Localization.GetString("globalCaptionPartLayout");
            var sheathingSplitCollection = new ObservableCollectionEx<ITreeViewTabProvider>();
            // The layout node holds two tabs, the layout tab first and the split settings tab
            // second. The node's own Data is the layout settings, not the split settings.
            sheathingSplitCollection.Add(sheatingLayoutTab);
            sheathingSplitCollection.Add(sheathingSplitSettingsTab);
            var layoutNode = new TreeViewNodeProvider(layoutTabName, sheathingSplitCollection,
                "SheathingLayout")
            {
                ImageResourceName = TreeImagesBasePathPartConf +
                                    (GLOBAL_STATE.IsSteelTool()
                                        ? "SheathingLayoutTree.png"
                                        : colorString + "paneling layout.png"),
                Data = partConfigurationVm.SheatingLayoutSettings
            };

            TreeNodes.Add(layoutNode);

            // Same constructor arguments and the same SheatingLayoutSettings Data as the layout
            // tab. Only the node it is placed in and that node's caption differ.
            var divisionProfileTab = new GenericMouseMoveChangeImageTabProviderBase(
                "DivisionProfileSingleLayerTab", FramingLocalizationUtils.GetString("globalCaptionPartLayout", ""),
                $@"pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\NonSheathingParts\Images\Tabs\SheathingLayout\",
                "Sheathing_LayoutTree_Tab1")
            {
                Data = partConfigurationVm.SheatingLayoutSettings
            };

            var divisionProfileName = Localization.GetString("globalCaptionDivisionProfile");
            var divisionProfileCollection = new ObservableCollectionEx<ITreeViewTabProvider>();
            divisionProfileCollection.Add(divisionProfileTab);
            // Division profile node. Its non-steel image differs from the layout node, but with
            // the steel tool it reuses SheathingLayoutTree.png.
            var divisionProfile =
                new TreeViewNodeProvider(divisionProfileName, divisionProfileCollection,
                    "DivisionProfile")
                {
                    ImageResourceName = TreeImagesBasePathPartConf +
                                        (GLOBAL_STATE.IsSteelTool()
                                            ? "SheathingLayoutTree.png"
                                            : colorString + "paneling division profile.png"),
                    Data = partConfigurationVm.SheatingLayoutSettings
                };
            TreeNodes.Add(divisionProfile);

            // Mark tab bound to SheatingMarkSettings. Its image folder is
            // NonSheathingParts\Images\Tabs\Mark.
            var sheathingMarkTab = new GenericMouseMoveChangeImageTabProviderBase("SheatingMarkTabSingleLayer",
                FramingLocalizationUtils.GetString("globalCaptionSheathingMark", ""),
                @"pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\NonSheathingParts\Images\Tabs\Mark\",
                "Sheathing_MarkTree_Tab1")
            {
                Data = partConfigurationVm.SheatingMarkSettings
            };
            var markName = Localization.GetString("globalCaptionSheathingMark");
            var markTabsCollection = new ObservableCollectionEx<ITreeViewTabProvider>();
            markTabsCollection.Add(sheathingMarkTab);
            var markNode =
                new TreeViewNodeProvider(
                    markName, markTabsCollection,
                    "SheathingMark")
                {
                    ImageResourceName = TreeImagesBasePathPartConf +
                                        (GLOBAL_STATE.IsSteelTool()
                                            ? "SheathingLayoutTree.png"
                                            : colorString + "paneling mark settings.png"),
                    Data = partConfigurationVm.SheatingMarkSettings
                };
            TreeNodes.Add(markNode);

            // Opening tab, bound to OpeningsSettings. Its node below uses the same object as Data.
            var additionalOffsetTab = new GenericMouseMoveChangeImageTabProviderBase(
                "AdditionalOpeningOffsetTabTabSingleLayer", FramingLocalizationUtils.GetString("globalCaptionOpening", ""),
                $@"pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\NonSheathingParts\Images\Tabs\Opening\",
                "Sheathing_OpeningTree_Tab1")
            {
                Data = partConfigurationVm.OpeningsSettings
            };
            var additionalOpeningTabName = Localization.GetString("globalCaptionOpening");
            var offsetTabsCollection = new ObservableCollectionEx<ITreeViewTabProvider>();
            offsetTabsCollection.Add(additionalOffsetTab);
            var additionalOpeningOffsets =
                new TreeViewNodeProvider(
                    additionalOpeningTabName, offsetTabsCollection,
                    "Opening")
                {
                    ImageResourceName = TreeImagesBasePathPartConf +
                                        (GLOBAL_STATE.IsSteelTool()
                                            ? "OpeningTree.png"
                                            : colorString + "paneling opening.png"),
                    Data = partConfigurationVm.OpeningsSettings
                };
            TreeNodes.Add(additionalOpeningOffsets);


            // Outer-corner L tab bound to the OuterCorner half of LConnectionSettings. Its
            // visibility is later driven only by IsLConnectionOuterCornerVisible, without the
            // isVisibleTreeOrTab gate.
            var lOuterCornerTab = new GenericMouseMoveChangeImageTabProviderBase("PartConnectionSettingsTabSingleLayer",
                Localization.GetString("globalCaptionOuterCorner"),
                @"pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\NonSheathingParts\Images\Tabs\L\Outer-Corner-Inner-Sheating\",
                "LConnectionTree_Tab1")
            {
                Data = partConfigurationVm.LConnectionSettings.OuterCorner
            };
            var lInnerCornerTab = new GenericMouseMoveChangeImageTabProviderBase(
                "PartConnectionSettingsTabSingleLayer", Localization.GetString("globalCaptionInnerInnerCorner"),
                @"pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\NonSheathingParts\Images\Tabs\L\Inner-Corner-Inner-Sheating\",
                "LConnectionTree_Tab2")
            {
                Data = partConfigurationVm.LConnectionSettings.InnerCorner
            };

            var lConnectionName = Localization.GetString("globalCaptionLConnection");
            var lConnectionCollection = new ObservableCollectionEx<ITreeViewTabProvider>();
            // Inner corner is added before outer corner, so the tab order is the reverse of the
            // order in which the two tabs were created.
            lConnectionCollection.Add(lInnerCornerTab);
            lConnectionCollection.Add(lOuterCornerTab);
            // Starts hidden when isVisibleTreeOrTab is false. The visibility handler ANDs with the
            // same flag, so the node can never be shown in that case. The node key
            // "LOutterCornerInner" is also reused by the V connection node.
            var lConnectionNode = new TreeViewNodeProvider(lConnectionName,
                lConnectionCollection,
                "LOutterCornerInner")
            {
                ImageResourceName = TreeImagesBasePathPartConf +
                                    (GLOBAL_STATE.IsSteelTool()
                                        ? "LConnectionTree.png"
                                        : colorString + "paneling L connection.png"),
                Data = partConfigurationVm.LConnectionSettings,
                IsVisible = isVisibleTreeOrTab
            };

            TreeNodes.Add(lConnectionNode);

            // The V connection tabs mirror the L ones but read the V folders and
            // VConnectionSettings. Their tab keys still use the LConnectionTree_Tab names.
            var vOuterCornerTab = new GenericMouseMoveChangeImageTabProviderBase("PartConnectionSettingsTabSingleLayer",
                Localization.GetString("globalCaptionOuterCorner"),
                @"pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\NonSheathingParts\Images\Tabs\V\Outer-Corner-Inner-Sheating\",
                "LConnectionTree_Tab1")
            {
                Data = partConfigurationVm.VConnectionSettings.OuterCorner
            };

            var vInnerCornerTab = new GenericMouseMoveChangeImageTabProviderBase(
                "PartConnectionSettingsTabSingleLayer", Localization.GetString("globalCaptionInnerInnerCorner"),
                @"pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\NonSheathingParts\Images\Tabs\V\Inner-Corner-Inner-Sheating\",
                "LConnectionTree_Tab2")
            {
                Data = partConfigurationVm.VConnectionSettings.InnerCorner
            };

            var vConnectionName = Localization.GetString("globalCaptionVConnectionTree");
            var vConnectionCollection = new ObservableCollectionEx<ITreeViewTabProvider>();
            // Inner corner first, outer corner second, the same tab order as the L connection
            // node.
            vConnectionCollection.Add(vInnerCornerTab);
            vConnectionCollection.Add(vOuterCornerTab);
            // Gated by isVisibleTreeOrTab exactly like the L connection node, both here and in the
            // visibility handler.
            var vConnectionNode = new TreeViewNodeProvider(vConnectionName,
                vConnectionCollection,
                "LOutterCornerInner")
            {
                ImageResourceName = TreeImagesBasePathPartConf +
                                    (GLOBAL_STATE.IsSteelTool()
                                        ? "VConnectionTree.png"
                                        : colorString + "paneling V connection.png"),
                Data = partConfigurationVm.VConnectionSettings,
                IsVisible = isVisibleTreeOrTab
            };
            TreeNodes.Add(vConnectionNode);

            // The only tab in this tree whose initial visibility is gated. The end connection node
            // itself, and the two free-end tabs, are not gated.
            var freeStartEndInnerTab = new GenericMouseMoveChangeImageTabProviderBase(
                "PartConnectionSettingsTabSingleLayer", Localization.GetString("globalCaptionStartEndConnection"),
                @"pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\NonSheathingParts\Images\Tabs\EndConnection\Start-End-Connection-Inner\",
                "EndConnectionTree_Tab1")
            {
                Data = partConfigurationVm.FreeEndConnectionSettings.StartEndConnectionSheatingSettings,
                IsVisible = isVisibleTreeOrTab
            };
            // Caption lookup goes through FramingLocalizationUtils, while the neighbouring
            // free-end-end tab uses Localization directly.
            var totallyFreeStartTab = new GenericMouseMoveChangeImageTabProviderBase(
                "PartConnectionSingleSettingsTabSingleLayer",
                FramingLocalizationUtils.GetString("globalCaptionFreeEndStart", ""),
                @"pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\NonSheathingParts\Images\Tabs\EndConnection\Free-End-Outer-Inner\",
                "EndConnectionTree_Tab3")
            {
                Data = partConfigurationVm.FreeEndConnectionSettings.FreeEndConnectionSheatingSettings
            };

            var totallyFreeEndTab = new GenericMouseMoveChangeImageTabProviderBase(
                "PartConnectionSingleSettingsTabSingleLayer", Localization.GetString("globalCaptionFreeEndEnd"),
                @"pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\NonSheathingParts\Images\Tabs\EndConnection\Free-End-End-Outer-Inner\",
                "EndConnectionTree_Tab4")
            {
                Data = partConfigurationVm.FreeEndConnectionSettings.FreeEndEndConnectionSheatingSettings
            };
            var freeConnectionName = Localization.GetString("globalCaptionFreeEndConnection");
            var sheathingFreeEndCollection = new ObservableCollectionEx<ITreeViewTabProvider>();
            // Tab order is start/end connection, free start, free end, and each tab is bound to a
            // different sub-object of FreeEndConnectionSettings.
            sheathingFreeEndCollection.Add(freeStartEndInnerTab);
            sheathingFreeEndCollection.Add(totallyFreeStartTab);
            sheathingFreeEndCollection.Add(totallyFreeEndTab);
            // The end connection node has no initial IsVisible assignment, so it keeps the
            // provider's default until VisibilityChanged fires.
            var freeConnectionNode = new TreeViewNodeProvider(freeConnectionName,
                sheathingFreeEndCollection,
                "FConnection")
            {
                ImageResourceName = TreeImagesBasePathPartConf +
                                    (GLOBAL_STATE.IsSteelTool()
                                        ? "EndConnectionTree.png"
                                        : colorString + "paneling end connection.png"),
                Data = partConfigurationVm.FreeEndConnectionSettings
            };

            TreeNodes.Add(freeConnectionNode);

            // A single T connection tab bound to the whole TConnectionSettings object, which is
            // also the node's Data.
            var tConnectionTab = new GenericMouseMoveChangeImageTabProviderBase("PartConnectionSettingsTabSingleLayer",
                Localization.GetString("globalCaptionTConnection"),
                @"pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\NonSheathingParts\Images\Tabs\T\",
                "TConnectionTree_Tab1")
            {
                Data = partConfigurationVm.TConnectionSettings
            };
            var tConnectionName = Localization.GetString("globalCaptionTConnection");
            var tConnectionCollection = new ObservableCollectionEx<ITreeViewTabProvider>();
            tConnectionCollection.Add(tConnectionTab);
            // Initial visibility follows isVisibleTreeOrTab, like the L and V nodes.
            var tConnectionNode = new TreeViewNodeProvider(tConnectionName,
                tConnectionCollection,
                "TConnection")
            {
                ImageResourceName = TreeImagesBasePathPartConf +
                                    (GLOBAL_STATE.IsSteelTool()
                                        ? "TConnectionTree.png"
                                        : colorString + "paneling T connection.png"),
                Data = partConfigurationVm.TConnectionSettings,
                IsVisible = isVisibleTreeOrTab
            };

            TreeNodes.Add(tConnectionNode);

            // CNC nailing uses a dedicated tab type whose caption is set after construction. Its
            // Data is the CNC nailing settings.
            var cncNailingTab = new CncNailingTab();
            cncNailingTab.DisplayName = Localization.GetString("globalCaptionPartCncNailing");
            cncNailingTab.Data = partConfigurationVm.CncNailingSettings;

            var cncNailingTabName = Localization.GetString("globalCaptionPartCncNailing");
            var cncNailingCollection = new ObservableCollectionEx<ITreeViewTabProvider>();
            cncNailingCollection.Add(cncNailingTab);
            // The node's Data and image are the layout ones; only the tab inside is bound to
            // CncNailingSettings.
            var cncNailingProvider = new TreeViewNodeProvider(cncNailingTabName, cncNailingCollection,
                "SheathingCncNailing")
            {
                ImageResourceName = TreeImagesBasePathPartConf +
                                    (GLOBAL_STATE.IsSteelTool()
                                        ? "SheathingLayoutTree.png"
                                        : colorString + "paneling layout.png"),
                Data = partConfigurationVm.SheatingLayoutSettings
            };
            // Shown only when OPEN_ALL_TREE is true, whatever the host type. The visibility
            // handler below never touches this node, so this value stays in effect.
            cncNailingProvider.IsVisible = GLOBAL_SETTINGS.OPEN_ALL_TREE;
            TreeNodes.Add(cncNailingProvider);

            // Runs after every node has been added, so SetVerticalListViewItems is called once on
            // each node, including ones that start hidden.
            TreeNodes.ForEachExt(x => { x.SetVerticalListViewItems(); });


            // The lambda captures the local node and tab variables, so each VisibilityChanged
            // event updates these same instances. The node list is not rebuilt. The handler
            // assumes args.VisibilitySettings is non-null.
            partConfigurationVm.VisibilityChanged += (sender, args) =>
            {
                var visibilitySettings = args.VisibilitySettings;
                // Nodes without the isVisibleTreeOrTab gate take the event flag directly, so they
                // can appear even in non-wall frames with OPEN_ALL_TREE off.
                sheathingDimensions.IsVisible = visibilitySettings.IsSheathingDimensionsVisible;

                layoutNode.IsVisible = visibilitySettings.IsSheathingLayoutVisible;

                divisionProfile.IsVisible = visibilitySettings.IsDivisionProfileVisible;

                markNode.IsVisible = visibilitySettings.IsMarkSettingsVisible;
                additionalOpeningOffsets.IsVisible = visibilitySettings.IsOpeningVisible;

                // Both conditions must hold. For example, in a roof frame with OPEN_ALL_TREE
                // false, the node stays hidden even when IsLConnectionVisible is true.
                lConnectionNode.IsVisible = isVisibleTreeOrTab &&
                                             visibilitySettings.IsLConnectionVisible;
                // Tab flags are applied independently of the node flag. A tab can be marked
                // visible inside a hidden node.
                lOuterCornerTab.IsVisible = visibilitySettings.IsLConnectionOuterCornerVisible;

                lInnerCornerTab.IsVisible = visibilitySettings.IsLConnectionInnerCornerVisible;

                // Same gating rule as the L connection node.
                vConnectionNode.IsVisible = isVisibleTreeOrTab &&
                                             visibilitySettings.IsVConnectionVisible;
                vOuterCornerTab.IsVisible = visibilitySettings.IsVConnectionOuterCornerVisible;

                vInnerCornerTab.IsVisible = visibilitySettings.IsVConnectionInnerCornerVisible;

                tConnectionNode.IsVisible = isVisibleTreeOrTab &&
                                             visibilitySettings.IsTConnectionVisible;

                // The end connection node follows only its event flag, while the start/end tab
                // inside it is also gated by isVisibleTreeOrTab.
                freeConnectionNode.IsVisible = visibilitySettings.IsEndConnectionVisible;
                // Keeps the start/end tab hidden in gated host types, matching its initial state
                // at construction.
                freeStartEndInnerTab.IsVisible = isVisibleTreeOrTab &&
                                                 visibilitySettings.IsStartEndConnectionVisible;

                // The free start and free end tabs follow only their own event flags.
                totallyFreeStartTab.IsVisible = visibilitySettings.IsFreeStartConnectionVisible;
                totallyFreeEndTab.IsVisible = visibilitySettings.IsFreeEndConnectionVisible;
            };
        }

        /// <summary>
        /// Builds the sheathing-configuration tree in the same node order as the part tree. Most
        /// sections here split into separate inner-sheathing and outer-sheathing tabs, each bound
        /// to the InnerSheathing or OuterSheathing half of a settings object. Images come from
        /// TreeImagesBasePathSheathingConf, with file names using "sheathing" in place of
        /// "paneling". The visibility handler combines each tab's section flag with the inner or
        /// outer sheathing flag.
        /// </summary>
        private void InitTabsSheathingConfiguration(SheathingConfigurationVM sheathingConfigVm,
            bool isVisibleTreeOrTab)
        {
            // Display attributes are initialised on each sub-settings object before binding.
            // Dimensions and L connection are passed false and V connection is passed true; the
            // rest use the default overload.
            sheathingConfigVm.SheatingDimensionSettings.InitDisplayAttributes(false);
            sheathingConfigVm.LConnectionSettings.InitDisplayAttributes(false);
            sheathingConfigVm.VConnectionSettings.InitDisplayAttributes(true);
            sheathingConfigVm.TConnectionSettings.InitDisplayAttributes();
            sheathingConfigVm.FreeEndConnectionSettings.InitDisplayAttributes();
            sheathingConfigVm.SheatingLayoutSettings.InitDisplayAttributes();
            sheathingConfigVm.SheatingMarkSettings.InitDisplayAttributes();
            sheathingConfigVm.AdditionalOpeningOffsets.InitDisplayAttributes();
            // Same host-type prefix rule as in the part tree. For example, a floor frame without
            // the steel tool gets ImagesFloorWood\Tree\ under Resources plus "floor sheathing
            // dimensions.png".
            string colorString = "";
            if (GLOBAL_STATE.FRAME_HOST_TYPE == FrameHostType.FloorFrame)
                colorString = "floor ";
            if (GLOBAL_STATE.FRAME_HOST_TYPE == FrameHostType.RoofFrame)
                colorString = "roof ";
            // The dimensions tab is kept in a local because the visibility handler toggles it
            // together with its node.
            var sheathingTabProvider = new SheatingDimensionsTabProvider
                { Data = sheathingConfigVm.SheatingDimensionSettings };
            var sheathingTabName = Localization.GetString("globalCaptionSheatingDimensions");
            var sheathingTabCollection = new ObservableCollectionEx<ITreeViewTabProvider>();
            sheathingTabCollection.Add(sheathingTabProvider);
            var sheathingDimensions =
                new TreeViewNodeProvider(
                    sheathingTabName, sheathingTabCollection,
                    "SheatingDimensions")
                {
                    ImageResourceName = TreeImagesBasePathSheathingConf +
                                        (GLOBAL_STATE.IsSteelTool()
                                            ? "SheathingDimensionsTree.png"
                                            : colorString + "sheathing dimensions.png"),
                    Data = sheathingConfigVm.SheatingDimensionSettings
                };
            TreeNodes.Add(sheathingDimensions);

            // The inner and outer layout tabs are bound to the two halves of
            // SheatingLayoutSettings, while the node keeps the whole object as Data.
            var sheathingLayoutInnerTabProvider = new SheatingLayoutInnerTabProvider
                { Data = sheathingConfigVm.SheatingLayoutSettings.InnerSheathing };
            var sheathingLayoutOuterTabProvider = new SheatingLayoutOuterTabProvider
                { Data = sheathingConfigVm.SheatingLayoutSettings.OuterSheathing };
            // The division profile tabs are bound to the same InnerSheathing and OuterSheathing
            // objects as the layout tabs, so edits in either place change the same data.
            var divisionProfileInnerTabProvider = new DivisionProfileInnerTabProvider()
                { Data = sheathingConfigVm.SheatingLayoutSettings.InnerSheathing };
            var divisionProfileOuterTabProvider = new DivisionProfileOuterTabProvider()
                { Data = sheathingConfigVm.SheatingLayoutSettings.OuterSheathing };
            var sheathingLayoutName = Localization.GetString("globalCaptionSheathingLayout");
            var sheathingLayoutCollection = new ObservableCollectionEx<ITreeViewTabProvider>();
            // Inner before outer; the same order is used for the division profile, mark and
            // opening nodes.
            sheathingLayoutCollection.Add(sheathingLayoutInnerTabProvider);
            sheathingLayoutCollection.Add(sheathingLayoutOuterTabProvider);
            // Layout node. With the steel tool on, the layout, division profile, mark and CNC
            // nodes all use SheathingLayoutTree.png.
            var layoutNode = new TreeViewNodeProvider(sheathingLayoutName,
                sheathingLayoutCollection,
                "SheathingLayout")
            {
                ImageResourceName = TreeImagesBasePathSheathingConf +
                                    (GLOBAL_STATE.IsSteelTool()
                                        ? "SheathingLayoutTree.png"
                                        : colorString + "sheathing layout.png"),
                Data = sheathingConfigVm.SheatingLayoutSettings
            };

            TreeNodes.Add(layoutNode);
            var sheathingDivisionProfileName = Localization.GetString("globalCaptionDivisionProfile");
            var sheathingDivisionProfileCollection = new ObservableCollectionEx<ITreeViewTabProvider>();
            // The division profile node reuses the layout settings as its Data, like the part tree
            // does.
            sheathingDivisionProfileCollection.Add(divisionProfileInnerTabProvider);
            sheathingDivisionProfileCollection.Add(divisionProfileOuterTabProvider);
            var divisionProfileNode = new TreeViewNodeProvider(sheathingDivisionProfileName,
                sheathingDivisionProfileCollection,
                "DivisionProfile")
            {
                ImageResourceName = TreeImagesBasePathSheathingConf +
                                    (GLOBAL_STATE.IsSteelTool()
                                        ? "SheathingLayoutTree.png"
                                        : colorString + "sheathing division profile.png"),
                Data = sheathingConfigVm.SheatingLayoutSettings
            };

            TreeNodes.Add(divisionProfileNode);
            // Mark tabs are split by sheathing side, each bound to one half of
            // SheatingMarkSettings.
            var sheathingMarkInnerTab = new SheatingMarkInnerTabProvider
                { Data = sheathingConfigVm.SheatingMarkSettings.InnerSheathing };
            var sheathingMarkOuterTab = new SheatingMarkOuterTabProvider
                { Data = sheathingConfigVm.SheatingMarkSettings.OuterSheathing };
            var markName = Localization.GetString("globalCaptionSheathingMark");
            var markTabsCollection = new ObservableCollectionEx<ITreeViewTabProvider>();
            markTabsCollection.Add(sheathingMarkInnerTab);
            markTabsCollection.Add(sheathingMarkOuterTab);
            var markNode =
                new TreeViewNodeProvider(
                    markName, markTabsCollection,
                    "SheathingMark")
                {
                    ImageResourceName = TreeImagesBasePathSheathingConf +
                                        (GLOBAL_STATE.IsSteelTool()
                                            ? "SheathingLayoutTree.png"
                                            : colorString + "sheathing mark settings.png"),
                    Data = sheathingConfigVm.SheatingMarkSettings
                };
            TreeNodes.Add(markNode);

            // Opening offset tabs bound to the inner and outer halves of AdditionalOpeningOffsets.
            var additionalOpeningOffsetInner =
                new AdditionalOpeningOffsetInnerTabProvider
                    { Data = sheathingConfigVm.AdditionalOpeningOffsets.InnerSheathing };
            var additionalOpeningOffsetOuter =
                new AdditionalOpeningOffsetOutterTabProvider
                    { Data = sheathingConfigVm.AdditionalOpeningOffsets.OuterSheathing };
            var additionalOpeningTabName = Localization.GetString("globalCaptionOpening");
            var additionalOpeningOffsetCollection = new ObservableCollectionEx<ITreeViewTabProvider>();
            additionalOpeningOffsetCollection.Add(additionalOpeningOffsetInner);
            additionalOpeningOffsetCollection.Add(additionalOpeningOffsetOuter);
            var additionalOpeningOffsets =
                new TreeViewNodeProvider(
                    additionalOpeningTabName, additionalOpeningOffsetCollection,
                    "Opening")
                {
                    ImageResourceName = TreeImagesBasePathSheathingConf +
                                        (GLOBAL_STATE.IsSteelTool()
                                            ? "OpeningTree.png"
                                            : colorString + "sheathing opening.png"),
                    Data = sheathingConfigVm.AdditionalOpeningOffsets
                };
            TreeNodes.Add(additionalOpeningOffsets);
            
            // Four L connection tabs, one per combination of corner (outer or inner) and sheathing
            // side (inner or outer), each bound to its own settings object.
            var lOuterCornerInnerTab = new LOutterCornerInnerTabProvider()
                { Data = sheathingConfigVm.LConnectionSettings.OuterCornerInnerSheatingSettings };
            var lOuterCornerOuterTab = new LOuterCornerOuterTabProvider
                { Data = sheathingConfigVm.LConnectionSettings.OuterCornerOuterSheatingSettings };
            var lInnerCornerOuterTab =
                new LInnerCornerOuterTabProvider
                    { Data = sheathingConfigVm.LConnectionSettings.InnerCornerOuterSheatingSettings };
            var lInnerCornerInnerTab =
                new LInnerCornerInnerTabProvider
                    { Data = sheathingConfigVm.LConnectionSettings.InnerCornerInnerSheatingSettings };

            // Created here but only added later, as the sole tab of the T connection node. It is
            // bound to TConnectionSettings.Settings rather than to the whole object.
            var connectionTabProvider = new ConnectionTabProvider
                { Data = sheathingConfigVm.TConnectionSettings.Settings };
            var lConnectionName = Localization.GetString("globalCaptionLConnection");
            var lConnectionCollection = new ObservableCollectionEx<ITreeViewTabProvider>();
            // Tab order is outer-corner inner, inner-corner inner, outer-corner outer,
            // inner-corner outer, which groups the tabs by sheathing side.
            lConnectionCollection.Add(lOuterCornerInnerTab);
            lConnectionCollection.Add(lInnerCornerInnerTab);
            lConnectionCollection.Add(lOuterCornerOuterTab);
            lConnectionCollection.Add(lInnerCornerOuterTab);
            // Gated by isVisibleTreeOrTab at construction and in the handler, as in the part tree.
            var lConnectionNode = new TreeViewNodeProvider(lConnectionName,
                lConnectionCollection,
                "LOutterCornerInner")
            {
                ImageResourceName = TreeImagesBasePathSheathingConf +
                                    (GLOBAL_STATE.IsSteelTool()
                                        ? "LConnectionTree.png"
                                        : colorString + "sheathing L connection.png"),
                Data = sheathingConfigVm.LConnectionSettings,
                IsVisible = isVisibleTreeOrTab
            };

            TreeNodes.Add(lConnectionNode);

            // Unlike the L section, the V tabs are generic providers with explicit image folders
            // under Resources\Images\Tabs\V, one folder per corner and side.
            var vOuterCornerInnerTab = new GenericMouseMoveChangeImageTabProviderBase("PartConnectionSettingsTab",
                Localization.GetString("globalCaptionOuterInnerSheating"),
                @"pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\Images\Tabs\V\Outer-Corner-Inner-Sheating\",
                "LConnectionTree_Tab1")
            {
                Data = sheathingConfigVm.VConnectionSettings.OuterCornerInnerSheatingSettings
            };
            var vOuterCornerOuterTab = new GenericMouseMoveChangeImageTabProviderBase("PartConnectionSettingsTab",
                Localization.GetString("globalCaptionOuterOutterSheating"),
                @"pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\Images\Tabs\V\Outer-Corner-Outer-Sheating\",
                "LConnectionTree_Tab3")
            {
                Data = sheathingConfigVm.VConnectionSettings.OuterCornerOuterSheatingSettings
            };
            var vInnerCornerOuterTab = new GenericMouseMoveChangeImageTabProviderBase("PartConnectionSettingsTab",
                Localization.GetString("globalCaptionInnerOuterSheating"),
                @"pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\Images\Tabs\V\Inner-Corner-Outer-Sheating\",
                "LConnectionTree_Tab4")
            {
                Data = sheathingConfigVm.VConnectionSettings.InnerCornerOuterSheatingSettings
            };
            var vInnerCornerInnerTab = new GenericMouseMoveChangeImageTabProviderBase("PartConnectionSettingsTab",
                Localization.GetString("globalCaptionInnerInnerSheating"),
                @"pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\Images\Tabs\V\Inner-Corner-Inner-Sheating\",
                "LConnectionTree_Tab2")
            {
                Data = sheathingConfigVm.VConnectionSettings.InnerCornerInnerSheatingSettings
            };
            var vConnectionName = Localization.GetString("globalCaptionVConnectionTree");
            var vConnectionCollection = new ObservableCollectionEx<ITreeViewTabProvider>();
            // Same grouping by sheathing side as the L connection tabs.
            vConnectionCollection.Add(vOuterCornerInnerTab);
            vConnectionCollection.Add(vInnerCornerInnerTab);
            vConnectionCollection.Add(vOuterCornerOuterTab);
            vConnectionCollection.Add(vInnerCornerOuterTab);
            var vConnectionNode = new TreeViewNodeProvider(vConnectionName,
                vConnectionCollection,
                "LOutterCornerInner")
            {
                ImageResourceName = TreeImagesBasePathSheathingConf +
                                    (GLOBAL_STATE.IsSteelTool()
                                        ? "VConnectionTree.png"
                                        : colorString + "sheathing V connection.png"),
                Data = sheathingConfigVm.VConnectionSettings,
                IsVisible = isVisibleTreeOrTab
            };
            TreeNodes.Add(vConnectionNode);

            // Both start/end tabs start with the isVisibleTreeOrTab value, so in gated host types
            // they are hidden from the start.
            var freeStartEndInnerTab = new FreeStartEndInner
                { Data = sheathingConfigVm.FreeEndConnectionSettings.StartEndConnectionInnerSheatingSettings, IsVisible = isVisibleTreeOrTab };
            var freeStartEndOuterTab = new FreeStartEndOuter
                { Data = sheathingConfigVm.FreeEndConnectionSettings.StartEndConnectionOuterSheatingSettings, IsVisible = isVisibleTreeOrTab };
            // The free start and free end tabs have no initial visibility gate.
            var totallyFreeStartTabProvider = new FreeEndStartTabProvider
                { Data = sheathingConfigVm.FreeEndConnectionSettings.FreeEndConnectionSheatingSettings };
            var totallyFreeEndTabProvider = new FreeEndEndTabProvider
                { Data = sheathingConfigVm.FreeEndConnectionSettings.FreeEndEndConnectionSheatingSettings };
            var freeConnectionName = Localization.GetString("globalCaptionFreeEndConnection");
            var freeConnectionCollection = new ObservableCollectionEx<ITreeViewTabProvider>();
            // Tab order: start/end inner, start/end outer, free start, free end.
            freeConnectionCollection.Add(freeStartEndInnerTab);
            freeConnectionCollection.Add(freeStartEndOuterTab);
            freeConnectionCollection.Add(totallyFreeStartTabProvider);
            freeConnectionCollection.Add(totallyFreeEndTabProvider);
            var freeConnectionNode = new TreeViewNodeProvider(freeConnectionName,
                freeConnectionCollection,
                "FConnection")
            {
                ImageResourceName = TreeImagesBasePathSheathingConf +
                                    (GLOBAL_STATE.IsSteelTool()
                                        ? "EndConnectionTree.png"
                                        : colorString + "sheathing end connection.png"),
                Data = sheathingConfigVm.FreeEndConnectionSettings
            };

            TreeNodes.Add(freeConnectionNode);

            var tConnectionName = Localization.GetString("globalCaptionTConnection");
            var tConnectionCollection = new ObservableCollectionEx<ITreeViewTabProvider>();
            // The T connection node holds only the connection tab created earlier.
            tConnectionCollection.Add(connectionTabProvider);
            var tConnectionNode = new TreeViewNodeProvider(tConnectionName,
                tConnectionCollection,
                "TConnection")
            {
                ImageResourceName = TreeImagesBasePathSheathingConf +
                                    (GLOBAL_STATE.IsSteelTool()
                                        ? "TConnectionTree.png"
                                        : colorString + "sheathing T connection.png"),
                Data = sheathingConfigVm.TConnectionSettings,
                IsVisible = isVisibleTreeOrTab
            };

            TreeNodes.Add(tConnectionNode);

            // Bound to CncNailingSettings. The node below uses the layout settings as its Data.
            var cncNailingTab = new CncNailingTab
                { Data = sheathingConfigVm.CncNailingSettings };

            var cncNailingTabName = Localization.GetString("globalCaptionSheathingCncNailing");
            var cncNailingCollection = new ObservableCollectionEx<ITreeViewTabProvider>();
            cncNailingCollection.Add(cncNailingTab);
            // The CNC caption key here is globalCaptionSheathingCncNailing, not the part key used
            // in the part tree.
            var cncNailingProvider = new TreeViewNodeProvider(cncNailingTabName, cncNailingCollection,
                "SheathingCncNailing")
            {
                ImageResourceName = TreeImagesBasePathSheathingConf +
                                    (GLOBAL_STATE.IsSteelTool()
                                        ? "SheathingLayoutTree.png"
                                        : colorString + "sheathing layout.png"),
                Data = sheathingConfigVm.SheatingLayoutSettings
            };
            // Visible only with OPEN_ALL_TREE, and never changed by the visibility handler.
            cncNailingProvider.IsVisible = GLOBAL_SETTINGS.OPEN_ALL_TREE;
            TreeNodes.Add(cncNailingProvider);
            
            // Called once on each node, after all of them have been added.
            TreeNodes.ForEachExt(x => { x.SetVerticalListViewItems(); });

            // Captures the local nodes and tabs, as in the part tree. Each tab's visibility is the
            // AND of its own section flag and the matching sheathing-side flag, so a side that is
            // switched off hides that side's tab in every section.
            sheathingConfigVm.VisibilityChanged += (sender, args) =>
            {
                var visibilitySettings = args.VisibilitySettings;
                // Tab and node follow the same flag, so the dimensions tab is never left visible
                // inside a hidden node by this handler.
                sheathingTabProvider.IsVisible = visibilitySettings.IsSheathingDimensionsVisible;
                sheathingDimensions.IsVisible = visibilitySettings.IsSheathingDimensionsVisible;

                layoutNode.IsVisible = visibilitySettings.IsSheathingLayoutVisible;
                // For example, with IsInnerSheathingVisible false and IsOuterSheathingVisible
                // true, only the outer layout tab stays visible while the node follows
                // IsSheathingLayoutVisible.
                sheathingLayoutInnerTabProvider.IsVisible = visibilitySettings.IsInnerSheathingVisible;
                sheathingLayoutOuterTabProvider.IsVisible = visibilitySettings.IsOuterSheathingVisible;

                divisionProfileNode.IsVisible = visibilitySettings.IsDivisionProfileVisible;
                divisionProfileInnerTabProvider.IsVisible = visibilitySettings.IsInnerSheathingVisible;
                divisionProfileOuterTabProvider.IsVisible = visibilitySettings.IsOuterSheathingVisible;

                markNode.IsVisible = visibilitySettings.IsMarkSettingsVisible;
                sheathingMarkInnerTab.IsVisible = visibilitySettings.IsInnerSheathingVisible;
                sheathingMarkOuterTab.IsVisible = visibilitySettings.IsOuterSheathingVisible;


                additionalOpeningOffsets.IsVisible = visibilitySettings.IsOpeningVisible;
                additionalOpeningOffsetInner.IsVisible = visibilitySettings.IsInnerSheathingVisible;
                additionalOpeningOffsetOuter.IsVisible = visibilitySettings.IsOuterSheathingVisible;


                // Node gate as in the part tree; the four tabs below ignore isVisibleTreeOrTab.
                lConnectionNode.IsVisible = isVisibleTreeOrTab &&
                                            visibilitySettings.IsLConnectionVisible;
                // For example, the outer-corner inner-sheathing tab shows only when inner
                // sheathing is visible and the L outer corner is visible.
                lOuterCornerInnerTab.IsVisible = visibilitySettings.IsInnerSheathingVisible &&
                                                 visibilitySettings.IsLConnectionOuterCornerVisible;
                lInnerCornerInnerTab.IsVisible = visibilitySettings.IsInnerSheathingVisible &&
                                                 visibilitySettings.IsLConnectionInnerCornerVisible;
                lOuterCornerOuterTab.IsVisible = visibilitySettings.IsOuterSheathingVisible &&
                                                 visibilitySettings.IsLConnectionOuterCornerVisible;
                lInnerCornerOuterTab.IsVisible = visibilitySettings.IsOuterSheathingVisible &&
                                                 visibilitySettings.IsLConnectionInnerCornerVisible;

                vConnectionNode.IsVisible = isVisibleTreeOrTab &&
                                            visibilitySettings.IsVConnectionVisible;
                // Same side-and-corner rule for the V tabs.
                vOuterCornerInnerTab.IsVisible = visibilitySettings.IsInnerSheathingVisible &&
                                                 visibilitySettings.IsVConnectionOuterCornerVisible;
                vInnerCornerInnerTab.IsVisible = visibilitySettings.IsInnerSheathingVisible &&
                                                 visibilitySettings.IsVConnectionInnerCornerVisible;
                vOuterCornerOuterTab.IsVisible = visibilitySettings.IsOuterSheathingVisible &&
                                                 visibilitySettings.IsVConnectionOuterCornerVisible;
                vInnerCornerOuterTab.IsVisible = visibilitySettings.IsOuterSheathingVisible &&
                                                 visibilitySettings.IsVConnectionInnerCornerVisible;

                freeConnectionNode.IsVisible = visibilitySettings.IsEndConnectionVisible;
                // Three conditions: the gate, the start/end section flag and the sheathing-side
                // flag. In a gated host type the tab stays hidden whatever the other two flags
                // are.
                freeStartEndInnerTab.IsVisible = isVisibleTreeOrTab &&
                                                 visibilitySettings.IsStartEndConnectionVisible &&
                                                 visibilitySettings.IsInnerSheathingVisible;
                freeStartEndOuterTab.IsVisible = isVisibleTreeOrTab &&
                                                 visibilitySettings.IsStartEndConnectionVisible &&
                                                 visibilitySettings.IsOuterSheathingVisible;
                // The free start and free end tabs are not split by side and follow only their own
                // flags.
                totallyFreeStartTabProvider.IsVisible = visibilitySettings.IsFreeStartConnectionVisible;
                totallyFreeEndTabProvider.IsVisible = visibilitySettings.IsFreeEndConnectionVisible;

                // The T connection tab and the CNC nailing node are not updated by this handler.
                tConnectionNode.IsVisible = isVisibleTreeOrTab &&
                                            visibilitySettings.IsTConnectionVisible;
            };
        }

        /// <summary>
        /// Runs on every property change of the configuration and once at the end of InitTabs,
        /// ignoring the sender, the event args and the property name. For each tab of each node it
        /// looks up a public method named RefreshTabImages by reflection and, if one exists, calls
        /// it with the configuration as its single argument, so tab types need no shared interface
        /// for this.
        /// </summary>
        private void SettingsChanged(object sender, PropertyChangedEventArgs e)
        {
            // The outer catch covers failures while enumerating TreeNodes or a node's tab
            // collection; those failures are swallowed.
            try
            {
                // Walks the nodes and tabs that exist at the time of the call, so a call made
                // while the tree is still being built reaches only the nodes added so far.
                foreach (var node in TreeNodes)
                foreach (var tab in node.TabsProvider)
                    try
                    {
                        // GetMethod by name alone finds only public methods. An overloaded
                        // RefreshTabImages raises an ambiguity exception, which the per-tab catch
                        // swallows.
                        var methodInfo = tab.GetType().GetMethod("RefreshTabImages");
                        // The invocation runs only when the method exists and the configuration is
                        // a PartConfigurationVM or a SheathingConfigurationVM. It passes exactly
                        // one argument, so a method with a different parameter list throws, and
                        // the per-tab catch skips that tab while the others are still refreshed.
                        if (methodInfo != null)
                            if (EffectiveConfigurationVm is PartConfigurationVM ||
                                EffectiveConfigurationVm is SheathingConfigurationVM)
                                methodInfo.Invoke(tab, new object[] { EffectiveConfigurationVm });
                    }
                    catch
                    {
                        //ignore
                    }
            }
            catch
            {
                // ignored
            }
        }
    }
}
