/*
 * Builds the tree of settings nodes and tabs for a wall reinforcement configuration window. When a
 * differently named configuration is opened, it also warns about rebar types that will be reset.
 * The constructor records the configuration name in MessageGenerator, runs the old-config
 * conversion, wraps the model in a WallReinforcementConfigurationVM and then fills the base
 * class's TreeNodes through InitTabs. The rebar check walks the view model by reflection:
 * GetObjectRebarTypes lists its properties as level 0 and calls GetChild level by level until a
 * level adds nothing, then collects the owners of reset rebar types and passes them to
 * MessageGenerator. The nested Temp class copies add and remove notifications from a
 * CustomJoinItemWithType collection into a CustomConfigBaseBase's Items.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using SolleRen.CommonControls.UI.Message;
using SolleRen.CommonControls.UI.TreeConfiguration.Classes;
using SolleRen.CommonControls.UI.TreeConfiguration.Classes.Interfaces;
using SolleRen.Repository.Files;
using SolleRen.Repository.SettingsRepository;
using SolleRen.Revit.FramingExtensions4D.Classes.Joins.CustomFramingJoins.Model;
using SolleRen.Revit.ReinforcementTools.ConfigUtilities;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Additional;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Connections;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Diagonal;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Edge;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.FabricSheet;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.UStirrup;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;
using SolleRen.Revit.ReinforcementTools.Services;
using SolleRen.Wpf.Extensions.ObservableCollections;
using Ac.Gui;
using Mui = Ac.Mui;

namespace SolleRen.Revit.ReinforcementTools.View.Wall
{
    /// <summary>
    /// All nodes and tabs are created once, in the constructor. Every tab's Data points into the
    /// single _reinfConfigVM, so tabs that show the same settings share one object rather than
    /// copies.
    /// </summary>
    public class WallReinforcementTreeWindowVm : TreeWindowVM
    {
        /// <summary>
        /// Wraps the configuration passed to the constructor; every tab and node Data in InitTabs
        /// is taken from this instance.
        /// </summary>
        private WallReinforcementConfigurationVM _reinfConfigVM;
        /// <summary>
        /// Static, so one flag is shared by all instances; each construction sets it and then reads
        /// it right away in the same constructor.
        /// </summary>
        private static bool _isLoadedNewConfiguration;
        
        /// <summary>
        /// reinfConfig must not be null, because its ConfigurationName is read before anything else
        /// happens.
        /// </summary>
        public WallReinforcementTreeWindowVm(WallReinforcementConfiguration reinfConfig)
            : base(reinfConfig)
        {
            // MessageGenerator.PreviewConigurationName still holds the name from the previous
            // construction, so this is true only when the name differs from last time. Example:
            // opening A and then A again gives false the second time; opening B next gives true.
            _isLoadedNewConfiguration =
                reinfConfig.ConfigurationName != MessageGenerator.PreviewConigurationName;
            // Stored after the comparison, so the next construction compares against this
            // configuration's name.
            MessageGenerator.PreviewConigurationName = reinfConfig.ConfigurationName;
            // Runs on the model before the view model is built, so the view model is created from
            // the configuration as this call leaves it.
            ConfigurationUtilities.CovertFromOldConfig(reinfConfig, true);
            _reinfConfigVM = new WallReinforcementConfigurationVM(reinfConfig);
            
            if (_isLoadedNewConfiguration)
            {
                // The reflective rebar scan and its warning run only for a newly loaded
                // configuration, and before any tab exists.
                GetObjectRebarTypes(_reinfConfigVM);
            }
            
            // Must follow the creation of _reinfConfigVM, since every tab and node reads its Data
            // from it.
            InitTabs();
        }
        
        /// <summary>
        /// Creates eleven nodes, each with a localized title, a collection of tabs and an icon URI,
        /// and adds them to TreeNodes. Each TreeWindowTabs gets a title, a string key and a Data
        /// object. A key is reused by tabs that show the same kind of settings with different Data;
        /// for example, WallBarItemInConfigurationTab serves edge and diagonal bars of openings,
        /// doors, windows and the perimeter.
        /// </summary>
        private void InitTabs()
        {
            // All three common tabs bind to the same CommonSettings object, so they are three
            // views of one settings instance.
            var commonSettingsTab =
                new TreeWindowTabs(
                    Mui.Localization.GetString("labelModifyConfigurationSettings",
                        "Modify Configuration Settings"),
                    "WallReinforcementCommonSettingsTab")
                {
                    Data = _reinfConfigVM.CommonSettings
                };
            
            var wallCoversTab =
                new TreeWindowTabs(
                    Mui.Localization.GetString("labelWallRebarCovers", "Wall Rebar Covers"),
                    "WallReinforcementCoversTab")
                    {
                        Data = _reinfConfigVM.CommonSettings
                    };

            var groupingTab =
                new TreeWindowTabs(
                    Mui.Localization.GetString("labelGrouping", "Grouping"),
                    "WallReinforcementGroupingTab")
                {
                    Data = _reinfConfigVM.CommonSettings
                };

            var commonSettings =
                new TreeViewNodeProvider(
                    Mui.Localization.GetString("labelCommonSettings", "Common settings"),
                    new ObservableCollectionEx<ITreeViewTabProvider>()
                        {
                            commonSettingsTab,
                            wallCoversTab,
                            groupingTab
                        },
                    "Common")
                {
                    // A WPF pack URI into this assembly's Resources folder; the image has to be
                    // built into the assembly as a resource at that path for the icon to resolve.
                    ImageResourceName =
                        @"pack://application:,,,/SolleRen.Revit.ReinforcementTools;component\Resources\Icon_common_settings.png",
                };

            // CommonSettings is the same object already bound to the three common tabs above, so
            // those tabs see this value even though it is set after they were created.
            _reinfConfigVM.CommonSettings.MinCoverVisibility = Visibility.Visible;

            var verticalRebarsTab =
                new TreeWindowTabs(
                    Mui.Localization.GetString("labelVerticalRebar", "Vertical Rebar"),
                    "WallReinforcementExternalVerticalConfigurationTab")
                {
                    Data = _reinfConfigVM.WallMainBars.ExternalLayerMainBarSettings.VerticalBarSettings
                };

            var horizontalRebarsTab =
                new TreeWindowTabs(
                    Mui.Localization.GetString("labelHorizontalRebar", "Horizontal Rebar"),
                    "WallReinforcementExternalHorizontalConfigurationTab")
                {
                    Data = _reinfConfigVM.WallMainBars.ExternalLayerMainBarSettings.HorizontalBarSettings
                };

            // Binds to the whole external layer settings object, not to one bar direction as the
            // two tabs before it do.
            var coversTab =
                new TreeWindowTabs(
                    Mui.Localization.GetString("labelCovers", "Covers"),
                    "WallReinforcementMainBarCoversConfigurationTab")
                {
                    Data = _reinfConfigVM.WallMainBars.ExternalLayerMainBarSettings
                };

            var externalReinforcementNode =
                new TreeViewNodeProvider(
                    Mui.Localization.GetString("labelExternalReinforcement", "External reinforcement"),
                    new ObservableCollectionEx<ITreeViewTabProvider>()
                        {
                            verticalRebarsTab,  
                            horizontalRebarsTab,
                            coversTab
                        },
                    "External")
                {
                    ImageResourceName =
                        @"pack://application:,,,/SolleRen.Revit.ReinforcementTools;component\Resources\Icon_main_bars.png",
                };

            var internalVerticalRebarsTab =
                new TreeWindowTabs(
                    Mui.Localization.GetString("labelVerticalRebar", "Vertical Rebar"),
                    "WallReinforcementInternalVerticalConfigurationTab")
                {
                    Data =
                        _reinfConfigVM.WallMainBars.InternalLayerMainBarSettings.VerticalBarSettings
                };

            var internalHorizontalRebarsTab =
                new TreeWindowTabs(
                    Mui.Localization.GetString("labelHorizontalRebar", "Horizontal Rebar"),
                    "WallReinforcementInternalHorizontalConfigurationTab")
                {
                    Data =
                        _reinfConfigVM.WallMainBars.InternalLayerMainBarSettings.HorizontalBarSettings
                };

            // The internal and external layers use different keys for their vertical and
            // horizontal tabs but the same key for covers, so for the two covers tabs only Data
            // tells them apart.
            var internalCoversTab =
                new TreeWindowTabs(
                    Mui.Localization.GetString("labelCovers", "Covers"),
                    "WallReinforcementMainBarCoversConfigurationTab")
                {
                    Data = _reinfConfigVM.WallMainBars.InternalLayerMainBarSettings
                };

            var internalReinforcementNode =
                new TreeViewNodeProvider(
                    Mui.Localization.GetString("labelInternalReinforcement", "Internal reinforcement"),
                    new ObservableCollectionEx<ITreeViewTabProvider>()
                        {
                            internalVerticalRebarsTab,
                            internalHorizontalRebarsTab,
                            internalCoversTab
                        },
                    "Internal")
                {
                    ImageResourceName =
                        @"pack://application:,,,/SolleRen.Revit.ReinforcementTools;component\Resources\Icon_main_bars_internal.png",
                };

            // The opening, door, window and perimeter nodes follow one pattern: edge bars come
            // from WallEdgeBars, diagonal bars from WallDiagBars and U/O-stirrups from
            // WallUStirrups, each taking that category's SideSettings.
            var edgeRebarsInOpeningConfigTab =
                new TreeWindowTabs(
                    Mui.Localization.GetString("labelEdgeRebar", "Edge Rebar"),
                    "WallBarItemInConfigurationTab")
                {
                    Data = _reinfConfigVM.WallEdgeBars.OpeningsSettings.SideSettings
                };

            var diagonalRebarsInOpeningConfigTab =
                new TreeWindowTabs(
                    Mui.Localization.GetString("labelDiagonalRebar", "Diagonal Rebar"),
                    "WallBarItemInConfigurationTab")
                {
                    Data = _reinfConfigVM.WallDiagBars.OpeningSettings.SideSettings
                };

            var openingUStirrups =
                new TreeWindowTabs(
                    Mui.Localization.GetString("labelUOStirrups", "U/O-Stirrups"),
                    "WallReinforcementUStirrupItemConfigurationTab")
                {
                    Data = _reinfConfigVM.WallUStirrups.OpeningSettings.SideSettings
                };

            var openingNode =
                new TreeViewNodeProvider(
                    Mui.Localization.GetString("labelOpeningReinforcement",
                        "Opening reinforcement"),
                    new ObservableCollectionEx<ITreeViewTabProvider>()
                        {
                            edgeRebarsInOpeningConfigTab,
                            diagonalRebarsInOpeningConfigTab,
                            openingUStirrups
                        },
                    "Opening")
                {
                    ImageResourceName =
                        @"pack://application:,,,/SolleRen.Revit.ReinforcementTools;component\Resources\Icon_opening_bars.png",
                };
            
            
            
            var edgeRebarsInDoorConfigTab =
                new TreeWindowTabs(
                    Mui.Localization.GetString("labelEdgeRebar", "Edge Rebar"),
                    "WallBarItemInConfigurationTab")
                {
                    Data = _reinfConfigVM.WallEdgeBars.DoorSettings.SideSettings
                };

            var diagonalRebarsInDoorConfigTab =
                new TreeWindowTabs(
                    Mui.Localization.GetString("labelDiagonalRebar", "Diagonal Rebar"),
                    "WallBarItemInConfigurationTab")
                {
                    Data = _reinfConfigVM.WallDiagBars.DoorSettings.SideSettings
                };

            var doorUStirrups =
                new TreeWindowTabs(
                    Mui.Localization.GetString("labelUOStirrups", "U/O-Stirrups"),
                    "WallReinforcementUStirrupItemConfigurationTab")
                {
                    Data = _reinfConfigVM.WallUStirrups.DoorSettings.SideSettings
                };

            var doorNode =
                new TreeViewNodeProvider(
                    Mui.Localization.GetString("labelDoorReinforcement", "Door reinforcement"),
                    new ObservableCollectionEx<ITreeViewTabProvider>()
                        {
                            edgeRebarsInDoorConfigTab,
                            diagonalRebarsInDoorConfigTab,
                            doorUStirrups
                        },
                    "Door")
                {
                    ImageResourceName =
                        @"pack://application:,,,/SolleRen.Revit.ReinforcementTools;component\Resources\Icon_door_reinforcement.png",
                };
            
            var edgeRebarsInWindowConfigTab =
                new TreeWindowTabs(
                    Mui.Localization.GetString("labelEdgeRebar", "Edge Rebar"),
                    "WallBarItemInConfigurationTab")
                {
                    Data = _reinfConfigVM.WallEdgeBars.WindowSettings.SideSettings
                };

            var diagonalRebarsInWindowConfigTab =
                new TreeWindowTabs(
                    Mui.Localization.GetString("labelDiagonalRebar", "Diagonal Rebar"),
                    "WallBarItemInConfigurationTab")
                {
                    Data = _reinfConfigVM.WallDiagBars.WindowSettings.SideSettings
                };

            var windowUStirrups =
                new TreeWindowTabs(
                    Mui.Localization.GetString("labelUOStirrups", "U/O-Stirrups"),
                    "WallReinforcementUStirrupItemConfigurationTab")
                {
                    Data = _reinfConfigVM.WallUStirrups.WindowSettings.SideSettings
                };

            var windowNode =
                new TreeViewNodeProvider(
                    Mui.Localization.GetString("labelWindowReinforcement",
                        "Window reinforcement"),
                    new ObservableCollectionEx<ITreeViewTabProvider>()
                        {
                            edgeRebarsInWindowConfigTab,
                            diagonalRebarsInWindowConfigTab,
                            windowUStirrups
                        },
                    "Window")
                {
                    ImageResourceName =
                        @"pack://application:,,,/SolleRen.Revit.ReinforcementTools;component\Resources\Icon_window_reinforcement.png",
                };

            var edgeRebarsInPerimeterConfigTab =
                new TreeWindowTabs(
                    Mui.Localization.GetString("labelEdgeRebar", "Edge Rebar"),
                    "WallBarItemInConfigurationTab")
                {
                    Data = _reinfConfigVM.WallEdgeBars.PerimeterSettings.SideSettings
                };

            var diagonalRebarsInPerimeterConfigTab =
                new TreeWindowTabs(
                    Mui.Localization.GetString("labelDiagonalRebar", "Diagonal Rebar"),
                    "WallBarItemInConfigurationTab")
                {
                    Data = _reinfConfigVM.WallDiagBars.PerimeterSettings.SideSettings
                };

            // Created without an initializer because Data is assigned only after the hook styles
            // below are synchronized.
            var weUStirrups =
                    new TreeWindowTabs(
                        Mui.Localization.GetString("labelUOStirrups", "U/O-Stirrups"),
                        "WallReinforcementPerimeterUStirrupConfigurationTab");

            var perimeterUStirrupSettings = _reinfConfigVM.WallUStirrups.PerimeterUStirrupSettings;
            // Copies each bar's RebarStyle onto the O-stirrup hook, for both the horizontal and
            // the vertical perimeter stirrups, before the tab receives the settings. The copy
            // happens once per window construction and does not link the two values afterwards.
            perimeterUStirrupSettings.HorizontalPerimeterUStirrupSettings.OStirrupHook.RebarStyle =
                perimeterUStirrupSettings.HorizontalPerimeterUStirrupSettings.RebarBar.RebarStyle;
            perimeterUStirrupSettings.VerticalPerimeterUStirrupSettings.OStirrupHook.RebarStyle =
                perimeterUStirrupSettings.VerticalPerimeterUStirrupSettings.RebarBar.RebarStyle;
            weUStirrups.Data = perimeterUStirrupSettings;

            // These additional edge bars appear in the perimeter node but read from
            // WallEdgeBars.AdditionalSettings.
            var massBarsInPerimeterConfigTab =
                new TreeWindowTabs(
                    Mui.Localization.GetString("labelAdditionalEdgeRebar",
                        "Additional Edge Rebar"),
                    "WallBarItemInConfigurationTab")
                {
                    Data = _reinfConfigVM.WallEdgeBars.AdditionalSettings.SideSettings
                };


            var perimeterNode =
                new TreeViewNodeProvider(
                    Mui.Localization.GetString("labelPerimeterReinforcement", "Perimeter reinforcement"),
                    new ObservableCollectionEx<ITreeViewTabProvider>()
                        {
                            edgeRebarsInPerimeterConfigTab,
                            diagonalRebarsInPerimeterConfigTab,
                            weUStirrups,
                            massBarsInPerimeterConfigTab
                        },
                    "Perimeter")
                {
                    ImageResourceName =
                        @"pack://application:,,,/SolleRen.Revit.ReinforcementTools;component\Resources\Icon_edge_reinforcement.png",
                };

            // The four L-connection tabs share the WallLConnectionTab key and differ only in which
            // corner settings they bind to.
            var lOuterConfigTab =
                new TreeWindowTabs(
                    Mui.Localization.GetString("labelLOuter", "L - Outer Corner"),
                    "WallLConnectionTab")
                {
                    Data = _reinfConfigVM.WallConnections.LConnectionSettings.LOuter
                };

            var bOuterConfigTab =
                new TreeWindowTabs(
                    Mui.Localization.GetString("labelBOuter", "B - Outer Corner"),
                    "WallLConnectionTab")
                {
                    Data = _reinfConfigVM.WallConnections.LConnectionSettings.BOuter
                };

            var lInnerConfigTab =
                new TreeWindowTabs(
                    Mui.Localization.GetString("labelLInner", "L - Inner Corner"),
                    "WallLConnectionTab")
                {
                    Data = _reinfConfigVM.WallConnections.LConnectionSettings.LInner
                };

            var bInnerConfigTab =
                new TreeWindowTabs(
                    Mui.Localization.GetString("labelBInner", "B - Inner Corner"),
                    "WallLConnectionTab")
                {
                    Data = _reinfConfigVM.WallConnections.LConnectionSettings.BInner
                };

            var lConnectionNode = new TreeViewNodeProvider(
                Mui.Localization.GetString("labelLConnection", "L connection"),
                new ObservableCollectionEx<ITreeViewTabProvider>()
                    {
                        lOuterConfigTab,
                        bOuterConfigTab,
                        lInnerConfigTab,
                        bInnerConfigTab
                    },
                "L connection")
            {
                ImageResourceName =
                    @"pack://application:,,,/SolleRen.Revit.ReinforcementTools;component\Resources\Icon_LConnection.png",
            };

            // The T connection tab reuses the WallLConnectionTab key, bound to the T connection's
            // SideSettings.
            var tConnectionLeftConfigTab =
                new TreeWindowTabs(
                    Mui.Localization.GetString("labelTConnection", "T Connection"),
                    "WallLConnectionTab")
                {
                    Data = _reinfConfigVM.WallConnections.TConnectionSettings.SideSettings
                };

            // This is the only node given Data of its own: the whole TConnectionSettings, while
            // its single tab holds just the SideSettings part.
            var tConnectionNode = new TreeViewNodeProvider(
                Mui.Localization.GetString("labelTConnection", "T connection"),
                new ObservableCollectionEx<ITreeViewTabProvider>()
                    {
                        tConnectionLeftConfigTab
                    },
                "T connection")
            {
                ImageResourceName =
                    @"pack://application:,,,/SolleRen.Revit.ReinforcementTools;component\Resources\Icon_TConnection.png",
                Data = _reinfConfigVM.WallConnections.TConnectionSettings
            };

            var additionalBarsConfigTab =
                new TreeWindowTabs(
                    Mui.Localization.GetString("labelAdditionalBar", "Additional bar"),
                    "WallAdditionalReinforcementTab")
                {
                    Data = _reinfConfigVM.WallAdditionalBars.AdditionalBarSettings.SideSettings
                };

            var additionalReinforcementsNode = new TreeViewNodeProvider(
                Mui.Localization.GetString("labelAdditionalReinf", "Additional reinforcement"),
                new ObservableCollectionEx<ITreeViewTabProvider>()
                    {
                        additionalBarsConfigTab
                    },
                "Additional")
            {
                ImageResourceName =
                    @"pack://application:,,,/SolleRen.Revit.ReinforcementTools;component\Resources\Icon_additional_edge_reinforcement.png",
            };

            var fabricSheets =
                    new TreeWindowTabs(
                        Mui.Localization.GetString("labelFabricSheetArea", "Fabric Sheet Area"),
                        "WallAreaFabricSheetReinforcementTab")
                    {
                        Data = _reinfConfigVM.WallFabricSheets.AreaFabricSheetSettings.SideSettings
                    };


            var fSheetsNode = new TreeViewNodeProvider(
                Mui.Localization.GetString("labelFabricSheetReinf",
                    "Fabric sheet reinforcement"),
                new ObservableCollectionEx<ITreeViewTabProvider>()
                    {
                        fabricSheets
                    },
                "Fabric sheet")
            {
                ImageResourceName =
                    @"pack://application:,,,/SolleRen.Revit.ReinforcementTools;component\Resources\Icon_fabric_area.png",
            };

            // Nodes are added in this sequence, from common settings to fabric sheets; TreeNodes
            // is provided by the base class.
            TreeNodes.Add(commonSettings);
            TreeNodes.Add(externalReinforcementNode);
            TreeNodes.Add(internalReinforcementNode);
            TreeNodes.Add(openingNode);
            TreeNodes.Add(doorNode);
            TreeNodes.Add(windowNode);
            TreeNodes.Add(perimeterNode);
            TreeNodes.Add(lConnectionNode);
            TreeNodes.Add(tConnectionNode);
            TreeNodes.Add(additionalReinforcementsNode);
            TreeNodes.Add(fSheetsNode);
        }


        /// <summary>
        /// Collects every reachable property value of propValue by reflection into a flat list.
        /// From that list it picks the entries that hold rebar bar types and shows one warning
        /// listing the distinct owners whose rebar type is flagged for reset. On null input it
        /// returns at once and shows no warning.
        /// </summary>
        private static void GetObjectRebarTypes(object propValue)
        {
            // Flat list of all visited values. Each entry's Level is its depth from propValue, and
            // GetChild uses it to find the parents of the next level.
            var result = new List<ObjectProperty>();
            var level = 0;

            if (propValue == null)
                return;

            // Level 0 holds every public instance property of the view model, null values
            // included; GetChild skips nulls when expanding.
            foreach (var propertyInfo in propValue.GetType().GetProperties())
            {
                // Unlike in GetChild, no try/catch surrounds GetValue here, so a top-level getter
                // that throws propagates to the constructor.
                var value = propertyInfo.GetValue(propValue, null);
                result.Add(
                    new ObjectProperty
                    {
                        Level = level,
                        Name = propertyInfo.Name,
                        Value = value
                    });
            }
            // Breadth-first expansion: level 1 is built from level 0 entries, level 2 from level
            // 1, and so on, and the loop ends at the first level that yields nothing. Example: if
            // every level-3 entry is null, a string or a list, GetChild(result, 4) is empty and
            // the walk stops with levels 0 to 3.
            var recursion = true;
            while (recursion)
            {
                level++;
                // GetChild reads only entries of level - 1, so each new level is appended while
                // earlier levels stay in result for the name filter below.
                var child = GetChild(result, level) ?? new List<ObjectProperty>();
                if (child.Any())
                {
                    result.AddRange(child);
                }
                else
                {
                    recursion = false;
                }
            }

            // Matching is by name. RebarBar is a property name, while the other names are the
            // runtime type names that GetChild gives to collection items. Because item names come
            // from the runtime type, an item whose type is a subclass of one of these is not
            // matched.
            var recursionItem = result.Where(x => x.Name == "RebarBar" ||
                                                  x.Name == "EdgeItemInConfigVM" ||
                                                  x.Name == "AddEdgeItemInConfigVM" ||
                                                  x.Name == "ExtendEdgeItemInConfigVM" ||
                                                  x.Name == "DiagItemInConfigVM" ||
                                                  x.Name == "UStirrupItemInConfigVM" ||
                                                  x.Name == "FabricSheetItemInConfigVM");
            var list = new List<OwnerProperty>();

            // Called before IsRebarReset is read on any matched item.
            OptionProvider.GetRebarBarTypes();

            foreach (var prop in recursionItem)
            {
                // Every matched entry is treated as an IRebarBarType, and its Owner and
                // IsRebarReset are read below.
                var rebarBarType = prop.Value as IRebarBarType;


                // Owners are compared with Equals against those already collected. Each owner
                // therefore appears once in the warning, even when several of its items, or one
                // item reached by more than one path, are flagged.
                if (!list.Any(x => x.Equals(rebarBarType.Owner)) && rebarBarType.IsRebarReset)
                {
                    list.Add(rebarBarType.Owner);
                }
            }

            // Called even when no owner was collected.
            MessageGenerator.ShowRebarsWillBeResetListWarning(list);
        }

        /// <summary>
        /// Builds the entries for one level from the non-null entries of the level above. A value
        /// that is an ObservableCollectionEx of one of the known item types contributes its items,
        /// each named by its runtime type name. Any other value contributes its readable public
        /// properties, except those whose name contains Title.
        /// </summary>
        private static List<ObjectProperty> GetChild(List<ObjectProperty> result, int level)
        {
            var parentLevel = level - 1;
            var resultTemp = new List<ObjectProperty>();
            var temp = new List<ObjectProperty>();
            // Copies the parent level into temp so the loop iterates a separate list; new entries
            // go into resultTemp, not into result.
            temp.AddRange(result.Where(x => x.Level == parentLevel));
            foreach (var prop in temp)
            {
                // A null value has nothing to expand and stays in result as a leaf.
                if (prop.Value == null)
                    continue;

                // Both come from the runtime value, so a property declared as an interface or base
                // type is expanded by its actual type.
                var propInfos = prop.Value.GetType().GetProperties();
                var type = prop.Value.GetType();
                foreach (var propInfo in propInfos)
                {
                    // The test is on the parent value's type, not on the property, so it skips the
                    // whole value: none of a string's properties are listed. nameof(List<object>)
                    // is List, so any type whose name contains List is not expanded either.
                    if (type.Name == nameof(String) ||
                        type.Name.Contains(nameof(System.Collections.Generic.List<object>)))
                        continue;

                    // For a generic type, typeof(...).Name is ObservableCollectionEx`1 whatever
                    // the type argument, so this test matches every ObservableCollectionEx. The
                    // element type is told apart by the next test, which looks among the
                    // collection's properties for one whose type name contains the item type name,
                    // as an indexer returning items would.
                    if (type.Name.Contains(
                            typeof(ObservableCollectionEx<CustomJoinItemWithType>).Name))
                    {
                        if (propInfos.Any(x => x.PropertyType.Name.Contains(nameof(CustomJoinItemWithType))))
                        {
                            // Each collection item is replaced in the walk by its
                            // JoinItemDefinition cast to ItemInConfigPreviewVM, so later levels
                            // explore the definition rather than the wrapper.
                            var observableCollection = prop.Value as ObservableCollectionEx<CustomJoinItemWithType>;

                            if (observableCollection?.Count > 0)
                            {
                                foreach (var joinItem in observableCollection)
                                {
                                    var item = joinItem.JoinItemDefinition as ItemInConfigPreviewVM;

                                    resultTemp.Add(
                                        new ObjectProperty
                                        {
                                            Level = level,
                                            Name = item.GetType().Name,
                                            Value = item
                                        });
                                }
                            }

                            // The branch depends only on the parent's type, so every property
                            // iteration of this parent ends here, and none of the collection's own
                            // properties, such as Count, are listed.
                            continue;
                        }
                    }

                    // CustomItemInConfig items contribute their JoinItemDefinition as is, with no
                    // cast, named by its runtime type.
                    if (type.Name.Contains(typeof(ObservableCollectionEx<CustomItemInConfig>).Name))
                    {
                        if (propInfos.Any(x => x.PropertyType.Name.Contains(nameof(CustomItemInConfig))))
                        {
                            var observableCollection = prop.Value as ObservableCollectionEx<CustomItemInConfig>;

                            if (observableCollection?.Count > 0)
                            {
                                foreach (var joinItem in observableCollection)
                                {
                                    var item = joinItem.JoinItemDefinition;

                                    resultTemp.Add(
                                        new ObjectProperty
                                        {
                                            Level = level,
                                            Name = item.GetType().Name,
                                            Value = item
                                        });
                                }
                            }

                            continue;
                        }
                    }
                    
                    
                    // This and the remaining collection branches add the items themselves, named
                    // by their runtime type. Those are the names the filter in GetObjectRebarTypes
                    // matches, for example FabricSheetItemInConfigVM.
                    if (type.Name.Contains(typeof(ObservableCollectionEx<FabricSheetItemInConfigVM>).Name))
                    {
                        if (propInfos.Any(x => x.PropertyType.Name.Contains(nameof(FabricSheetItemInConfigVM))))
                        {
                            var observableCollection = prop.Value as ObservableCollectionEx<FabricSheetItemInConfigVM>;
                            
                            if (observableCollection?.Count > 0)
                            {
                                foreach (var joinItem in observableCollection)
                                {
                                    resultTemp.Add(
                                        new ObjectProperty
                                        {
                                            Level = level,
                                            Name = joinItem.GetType().Name,
                                            Value = joinItem
                                        });
                                }
                            }
                            
                            continue;
                        }
                    }
                    
                    if (type.Name.Contains(typeof(ObservableCollectionEx<AdditionalBarItemInConfigVM>).Name))
                    {
                        if (propInfos.Any(x => x.PropertyType.Name.Contains(nameof(AdditionalBarItemInConfigVM))))
                        {
                            var observableCollection = prop.Value as ObservableCollectionEx<AdditionalBarItemInConfigVM>;
                            
                            if (observableCollection?.Count > 0)
                            {
                                foreach (var joinItem in observableCollection)
                                {
                                    resultTemp.Add(
                                        new ObjectProperty
                                        {
                                            Level = level,
                                            Name = joinItem.GetType().Name,
                                            Value = joinItem
                                        });
                                }
                            }
                            
                            continue;
                        }
                    }
                    
                    if (type.Name.Contains(typeof(ObservableCollectionEx<ConnectionItemInConfigVM>).Name))
                    {
                        if (propInfos.Any(x => x.PropertyType.Name.Contains(nameof(ConnectionItemInConfigVM))))
                        {
                            var observableCollection = prop.Value as ObservableCollectionEx<ConnectionItemInConfigVM>;
                            
                            if (observableCollection?.Count > 0)
                            {
                                foreach (var joinItem in observableCollection)
                                {
                                    resultTemp.Add(
                                        new ObjectProperty
                                        {
                                            Level = level,
                                            Name = joinItem.GetType().Name,
                                            Value = joinItem
                                        });
                                }
                            }
                            
                            continue;
                        }
                    }
                    
                    if (type.Name.Contains(typeof(ObservableCollectionEx<DiagItemInConfigVM>).Name))
                    {
                        if (propInfos.Any(x => x.PropertyType.Name.Contains(nameof(DiagItemInConfigVM))))
                        {
                            var observableCollection = prop.Value as ObservableCollectionEx<DiagItemInConfigVM>;
                            
                            if (observableCollection?.Count > 0)
                            {
                                foreach (var joinItem in observableCollection)
                                {
                                    resultTemp.Add(
                                        new ObjectProperty
                                        {
                                            Level = level,
                                            Name = joinItem.GetType().Name,
                                            Value = joinItem
                                        });
                                }
                            }
                            
                            continue;
                        }
                    }
                    
                    // The AddEdge and ExtendEdge collections are tested before EdgeItemInConfigVM
                    // because both of those type names contain EdgeItemInConfigVM. If the plain
                    // edge branch came first, its Any test would match them, its as-cast would
                    // give null, and their items would not be added.
                    if (type.Name.Contains(typeof(ObservableCollectionEx<AddEdgeItemInConfigVM>).Name))
                    {
                        if (propInfos.Any(x => x.PropertyType.Name.Contains(nameof(AddEdgeItemInConfigVM))))
                        {
                            var observableCollection = prop.Value as ObservableCollectionEx<AddEdgeItemInConfigVM>;
                            
                            if (observableCollection?.Count > 0)
                            {
                                foreach (var joinItem in observableCollection)
                                {
                                    resultTemp.Add(
                                        new ObjectProperty
                                        {
                                            Level = level,
                                            Name = joinItem.GetType().Name,
                                            Value = joinItem
                                        });
                                }
                            }
                            
                            continue;
                        }
                    }
                    
                    if (type.Name.Contains(typeof(ObservableCollectionEx<ExtendEdgeItemInConfigVM>).Name))
                    {
                        if (propInfos.Any(x => x.PropertyType.Name.Contains(nameof(ExtendEdgeItemInConfigVM))))
                        {
                            var observableCollection = prop.Value as ObservableCollectionEx<ExtendEdgeItemInConfigVM>;
                            
                            if (observableCollection?.Count > 0)
                            {
                                foreach (var joinItem in observableCollection)
                                {
                                    resultTemp.Add(
                                        new ObjectProperty
                                        {
                                            Level = level,
                                            Name = joinItem.GetType().Name,
                                            Value = joinItem
                                        });
                                }
                            }
                            
                            continue;
                        }
                    }
                    
                    if (type.Name.Contains(typeof(ObservableCollectionEx<EdgeItemInConfigVM>).Name))
                    {
                        if (propInfos.Any(x => x.PropertyType.Name.Contains(nameof(EdgeItemInConfigVM))))
                        {
                            var observableCollection = prop.Value as ObservableCollectionEx<EdgeItemInConfigVM>;
                            
                            if (observableCollection?.Count > 0)
                            {
                                foreach (var joinItem in observableCollection)
                                {
                                    resultTemp.Add(
                                        new ObjectProperty
                                        {
                                            Level = level,
                                            Name = joinItem.GetType().Name,
                                            Value = joinItem
                                        });
                                }
                            }
                            
                            continue;
                        }
                    }
                    
                    if (type.Name.Contains(typeof(ObservableCollectionEx<UStirrupItemInConfigVM>).Name))
                    {
                        if (propInfos.Any(x => x.PropertyType.Name.Contains(nameof(UStirrupItemInConfigVM))))
                        {
                            var observableCollection = prop.Value as ObservableCollectionEx<UStirrupItemInConfigVM>;
                            
                            if (observableCollection?.Count > 0)
                            {
                                foreach (var joinItem in observableCollection)
                                {
                                    resultTemp.Add(
                                        new ObjectProperty
                                        {
                                            Level = level,
                                            Name = joinItem.GetType().Name,
                                            Value = joinItem
                                        });
                                }
                            }
                            
                            continue;
                        }
                    }
                    
                    // Reached for plain objects and for collections of any other item type.
                    // Getters that throw are skipped, and so are indexers, since GetValue without
                    // index arguments throws for an indexed property.
                    object value;
                    try
                    {
                        value = propInfo.GetValue(prop.Value);
                    }
                    catch (Exception)
                    {
                        continue;
                    }


                    // Properties whose name contains Title are not added, so neither they nor
                    // anything under them is visited at later levels.
                    if (!propInfo.Name.Contains("Title"))
                    {
                        resultTemp.Add(
                            new ObjectProperty
                            {
                                Level = level,
                                Name = propInfo.Name,
                                Value = value
                            });
                    }
                }
            }

            // An empty list tells GetObjectRebarTypes that the walk has reached its last level.
            return resultTemp;
        }

        /// <summary>
        /// Keeps a CustomConfigBaseBase's Items list in step with a CustomJoinItemWithType
        /// collection by handling that collection's CollectionChanged events; both lists need to
        /// start index-aligned.
        /// </summary>
        public class Temp
        {
            /// <summary>
            /// Receives the copied changes in its Items; set once in the constructor.
            /// </summary>
            private CustomConfigBaseBase _from;

            public Temp(CustomConfigBaseBase from)
            {
                _from = from;
            }

            /// <summary>
            /// Only Add and Remove are handled; Replace, Move and Reset notifications leave
            /// _from.Items unchanged.
            /// </summary>
            public void CollectionChanged(object sender ,
                NotifyCollectionChangedEventArgs e)
            {
                if (e.Action == NotifyCollectionChangedAction.Add)
                {
                    foreach (var item in e.NewItems)
                    {
                        // Each added item is wrapped in a new CustomItemInConfig and appended at
                        // the end of Items, whatever e.NewStartingIndex is. An item that is not a
                        // CustomJoinItemWithType reaches the constructor as null because of the
                        // as-cast.
                        _from.Items.Add(new CustomItemInConfig(item as CustomJoinItemWithType));
                    }
                }
                else if (e.Action == NotifyCollectionChangedAction.Remove)
                {
                    foreach (var item in e.OldItems)
                    {
                        // Removes at e.OldStartingIndex once per removed item. Example: removing
                        // two adjacent items starting at index 3 removes entries 3 and 4 of Items,
                        // because after the first removal the next entry has shifted down to index
                        // 3.
                        _from.Items.RemoveAt(e.OldStartingIndex);
                    }
                }
            }
        }
    }
}
