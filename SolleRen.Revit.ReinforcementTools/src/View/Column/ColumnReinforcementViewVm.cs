/*
 * Builds the view model for the column reinforcement settings window. It wraps the configuration
 * in a ColumnReinforcementConfigVM and turns its cover, main bar, stirrup and corbel settings into
 * tree nodes, each holding tabs bound to a part of that view model. When the configuration's name
 * differs from the one remembered in MessageGenerator, it first walks the view model by
 * reflection, level by level, to find the bar entries, and warns about the owners whose bar types
 * are flagged as reset. The remembered name is updated on every construction, so opening the same
 * configuration twice in a row skips that scan.
 */
using SolleRen.CommonControls.UI.TreeConfiguration.Classes;
using SolleRen.CommonControls.UI.TreeConfiguration.Classes.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Column;
using SolleRen.Wpf.Extensions.ObservableCollections;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using System.Data;
using System.Reflection;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Services;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters;

namespace SolleRen.Revit.ReinforcementTools.View.Column
{
    public class ColumnReinforcementViewVm : TreeWindowVM
    {
        #region Private fields
        /// <summary>
        /// Wrapped configuration; every tab binds to it or one of its sub-objects, and InitTabs
        /// also changes visibility flags on it.
        /// </summary>
        private ColumnReinforcementConfigVM _reinfConfigVM;
        /// <summary>
        /// Static, so it is shared by all instances and holds only the result of the latest
        /// construction's name comparison.
        /// </summary>
        private static bool _isLoadedNewConfiguration;

        #endregion
        public ColumnReinforcementViewVm(ColumnReinforcementConfig reinfConfig) : base(reinfConfig)
        {
            // True when the incoming name differs from the name stored by the previous
            // construction, e.g. opening A after B scans, while opening A twice in a row does not.
            _isLoadedNewConfiguration = reinfConfig?.ConfigurationName != MessageGenerator.PreviewConigurationName;
            // Stored before the scan, so the next window compares against this configuration.
            MessageGenerator.PreviewConigurationName = reinfConfig.ConfigurationName;
            _reinfConfigVM = new ColumnReinforcementConfigVM(reinfConfig);
            if (_isLoadedNewConfiguration)
            {
                // Set here and cleared at the end of GetObjectRebarTypes, so it stays true while
                // the bar types are checked.
                MessageGenerator.AcceptAllWarnings = true;
                GetObjectRebarTypes(_reinfConfigVM);
            }

            // Runs whether or not the scan took place.
            InitTabs();
        }

        /// <summary>
        /// Creates one tree node per section with its tabs in display order: cover (one tab), main
        /// rebar (layout, crank, bar ends, settings), stirrups (layout, additional cover, settings)
        /// and corbels (layout, settings). Layout-style tabs bind to the whole bar configuration,
        /// while settings tabs bind to its CommonSettings. Each tab and node also gets a fixed
        /// string key.
        /// </summary>
        private void InitTabs()
        {
            // Coveres
            var coverTabProvider = new TreeWindowTabs(Ac.Mui.Localization.GetString("labelCover", "Cover"), "ColumnReinforcementCoverTab")
            {
                Data = _reinfConfigVM.Covers
            };
            var coverTabs = new ObservableCollectionEx<ITreeViewTabProvider>();
            coverTabs.Add(coverTabProvider);
            var coverNodeProvider = new TreeViewNodeProvider(Ac.Mui.Localization.GetString("labelCoverSettings", "Cover settings"), coverTabs, "Cover");
            // Main bars
            var mainLayoutTabProvider = new TreeWindowTabs(Ac.Mui.Localization.GetString("labelLayout", "Layout"), "ColumnReinforcementMainLayoutTab")
            {
                Data = _reinfConfigVM.MainBarConfig
            };
            var mainCrankTabProvider = new TreeWindowTabs(Ac.Mui.Localization.GetString("labelCrank", "Crank"), "ColumnReinforcementMainCrankTab")
            {
                Data = _reinfConfigVM.MainBarConfig
            };
            var mainEndTabProvider = new TreeWindowTabs(Ac.Mui.Localization.GetString("labelBarEnds", "Bar ends"), "ColumnReinforcementMainEndTab")
            {
                Data = _reinfConfigVM.MainBarConfig
            };
            var mainSettingsTabProvider = new TreeWindowTabs(Ac.Mui.Localization.GetString("labelSettings", "Settings"), "ColumnReinforcementMainSettingsTab")
            {
                Data = _reinfConfigVM.MainBarConfig.CommonSettings
            };

            var mainTabs = new ObservableCollectionEx<ITreeViewTabProvider>();
            mainTabs.Add(mainLayoutTabProvider);
            mainTabs.Add(mainCrankTabProvider);
            mainTabs.Add(mainEndTabProvider);
            mainTabs.Add(mainSettingsTabProvider);
            var mainNodeProvider = new TreeViewNodeProvider(Ac.Mui.Localization.GetString("labelMainRebar", "Main rebar"), mainTabs, "Main");
            // The minimum bar length, minimum distance and bar layout fields are hidden on the
            // main bar settings; the stirrup and corbel settings below get the same three flags.
            _reinfConfigVM.MainBarConfig.CommonSettings.MinBarLengthVisibility = Visibility.Collapsed;
            _reinfConfigVM.MainBarConfig.CommonSettings.MinDistVisibility = Visibility.Collapsed;
            _reinfConfigVM.MainBarConfig.CommonSettings.BarLayoutVisibility = Visibility.Collapsed;

            // Stirrups

            var stirrupLayoutTabProvider = new TreeWindowTabs(Ac.Mui.Localization.GetString("labelLayout", "Layout"), "ColumnReinforcementStirrupLayoutTab")
            {
                Data = _reinfConfigVM.StirrupBarConfig
            };
            var stirrupAddTabProvider = new TreeWindowTabs(Ac.Mui.Localization.GetString("labelAdditionalCoverSettings", "Additional Cover Settings"), "ColumnReinforcementStirrupAddCoverTab")
            {
                Data = _reinfConfigVM.StirrupBarConfig
            };
            var stirrupSettingsTabProvider = new TreeWindowTabs(Ac.Mui.Localization.GetString("labelSettings", "Settings"), "ColumnReinforcementStirrupSettingsTab")
            {
                Data = _reinfConfigVM.StirrupBarConfig.CommonSettings
            };

            var stirrupTabs = new ObservableCollectionEx<ITreeViewTabProvider>();
            stirrupTabs.Add(stirrupLayoutTabProvider);
            stirrupTabs.Add(stirrupAddTabProvider);
            stirrupTabs.Add(stirrupSettingsTabProvider);
            var stirrupNodeProvider = new TreeViewNodeProvider(Ac.Mui.Localization.GetString("labelStirrups", "Stirrups"), stirrupTabs, "Stirrup");
            _reinfConfigVM.StirrupBarConfig.CommonSettings.MinBarLengthVisibility = Visibility.Collapsed;
            _reinfConfigVM.StirrupBarConfig.CommonSettings.MinDistVisibility = Visibility.Collapsed;
            _reinfConfigVM.StirrupBarConfig.CommonSettings.BarLayoutVisibility = Visibility.Collapsed;
            // Corbel

            var corbelLayoutTabProvider = new TreeWindowTabs(Ac.Mui.Localization.GetString("labelLayout", "Layout"), "ColumnReinforcementCorbelLayoutTab")
            {
                Data = _reinfConfigVM.CorbelBarConfig
            };
            var corbelSettingsTabProvider = new TreeWindowTabs(Ac.Mui.Localization.GetString("labelSettings", "Settings"), "ColumnReinforcementCorbelSettingsTab")
            {
                Data = _reinfConfigVM.CorbelBarConfig.CommonSettings
            };

            var corbelTabs = new ObservableCollectionEx<ITreeViewTabProvider>();
            corbelTabs.Add(corbelLayoutTabProvider);
            corbelTabs.Add(corbelSettingsTabProvider);
            var corbelNodeProvider = new TreeViewNodeProvider(Ac.Mui.Localization.GetString("labelCorbels", "Corbels"), corbelTabs, "Corbel");
            _reinfConfigVM.CorbelBarConfig.CommonSettings.MinBarLengthVisibility = Visibility.Collapsed;
            _reinfConfigVM.CorbelBarConfig.CommonSettings.MinDistVisibility = Visibility.Collapsed;
            _reinfConfigVM.CorbelBarConfig.CommonSettings.BarLayoutVisibility = Visibility.Collapsed;

            // Only Rect gets the rectangular icon set; any other shape gets the round set. The
            // corbel icon is the same in both.
            if (_reinfConfigVM.BType == SectionShape.Rect)
            {
                coverNodeProvider.ImageResourceName = "pack://application:,,,/SolleRen.Revit.ReinforcementTools;component\\Resources\\BR_Rect cover settings_64x64.png";
                mainNodeProvider.ImageResourceName = "pack://application:,,,/SolleRen.Revit.ReinforcementTools;component\\Resources\\BR_Rect main bars_64x64.png";
                stirrupNodeProvider.ImageResourceName = "pack://application:,,,/SolleRen.Revit.ReinforcementTools;component\\Resources\\BR_stirrups64.png";
                corbelNodeProvider.ImageResourceName = "pack://application:,,,/SolleRen.Revit.ReinforcementTools;component\\Resources\\Corbel_icon.png";
            }
            else
            {
                coverNodeProvider.ImageResourceName = "pack://application:,,,/SolleRen.Revit.ReinforcementTools;component\\Resources\\Round_column_cover_64x64.png";
                mainNodeProvider.ImageResourceName = "pack://application:,,,/SolleRen.Revit.ReinforcementTools;component\\Resources\\Round_column_main_64x64.png";
                stirrupNodeProvider.ImageResourceName = "pack://application:,,,/SolleRen.Revit.ReinforcementTools;component\\Resources\\Round_column_stirrup_64x64.png";
                corbelNodeProvider.ImageResourceName = "pack://application:,,,/SolleRen.Revit.ReinforcementTools;component\\Resources\\Corbel_icon.png";
            }

            TreeNodes.Add(coverNodeProvider);
            TreeNodes.Add(mainNodeProvider);
            TreeNodes.Add(stirrupNodeProvider);
            // Corbels are left out only for Round sections. Because this test differs from the
            // Rect test above, a shape that is neither Rect nor Round gets round icons but still
            // keeps the corbel node.
            if (_reinfConfigVM.BType != SectionShape.Round)
            {
                TreeNodes.Add(corbelNodeProvider);
            }
        }

        /// <summary>
        /// Collects every value reachable from propValue through public properties, recording each
        /// value's property name and depth. Level 0 holds propValue's own properties. Each pass
        /// calls GetChild for the newest level only and stops when a level adds nothing. Values
        /// named RebarBar, and collection elements named after their item view model type, are read
        /// as IRebarBarType. The distinct owners whose IsRebarReset is true are then passed to the
        /// reset warning.
        /// </summary>
        private static void GetObjectRebarTypes(object propValue)
        {
            List<ObjectProperty> allProperties = new List<ObjectProperty>();
            int level = 0;

            if (propValue == null)
            {
                return;
            }

            // Get the properties of the current object
            PropertyInfo[] properties = propValue.GetType().GetProperties();
            foreach (PropertyInfo property in properties)
            {
                // Unlike in GetChild, an exception thrown by a top-level getter is not caught
                // here.
                object value = property.GetValue(propValue, null);

                allProperties.Add(new ObjectProperty
                {
                    Level = level,
                    Name = property.Name,
                    Value = value
                });
            }

            bool anyChild = true;
            while (anyChild)
            {
                // Each level number marks one layer of the walk, e.g. level 1 holds the properties
                // of the level-0 values and level 2 those of level 1.
                level++;

                var childList = GetChild(allProperties, level) ?? new List<ObjectProperty>();
                if (childList.Any())
                {
                    allProperties.AddRange(childList);
                }
                else
                {
                    anyChild = false;
                }
            }

            // GetChild stores collection elements under their type name, which is why item view
            // model type names sit next to the RebarBar property name.
            var result = allProperties.Where(x =>
                              x.Name == "RebarBar" ||
                              x.Name == "ColumnMainItemInConfigVM" ||
                              x.Name == "ColumnStirrupItemInConfigVM" ||
                              x.Name == "ColumnCorbelItemInConfigVM");

            List<OwnerProperty> resetList = new List<OwnerProperty>();

            // Called once, before any IsRebarReset is read.
            OptionProvider.GetRebarBarTypes();

            foreach (var item in result)
            {
                var rebar = item.Value as IRebarBarType;
                // An owner is added at most once, compared with Equals, even when several matching
                // entries point to it.
                if (!resetList.Any(x => x.Equals(rebar.Owner)))
                {
                    if (rebar.IsRebarReset)
                    {
                        resetList.Add(rebar.Owner);
                    }
                }
            }

            // Cleared before the warning call, so the warning runs with AcceptAllWarnings false.
            MessageGenerator.AcceptAllWarnings = false;
            MessageGenerator.ShowRebarsWillBeResetListWarning(resetList);
        }
        /// <summary>
        /// Builds the next layer of the walk. For every entry at level minus one with a non-null
        /// value, it reads the public properties of that value's runtime type and returns them
        /// tagged with level. Strings and types whose name contains List yield nothing, properties
        /// whose name contains Title are dropped, and properties whose getter throws are skipped.
        /// Collections of main, stirrup or corbel item view models are expanded into their elements
        /// instead.
        /// </summary>
        private static List<ObjectProperty> GetChild(List<ObjectProperty> result, int level)
        {
            var parentLevel = level - 1;
            var childList = new List<ObjectProperty>();
            var parentList = new List<ObjectProperty>();
            // Only the previous layer is expanded, so values found in earlier layers are not
            // revisited by this call.
            parentList.AddRange(result.Where(x => x.Level == parentLevel));
            foreach (var parent in parentList)
            {
                if (parent.Value == null)
                {
                    continue;
                }

                PropertyInfo[] properties = parent.Value.GetType().GetProperties();
                var type = parent.Value.GetType();
                foreach (PropertyInfo property in properties)
                {
                    // The test sits inside the property loop, so the break ends the loop for this
                    // parent at its first property.
                    if (type.Name == "String" || type.Name.Contains("List"))
                    {
                        break;
                    }

                    object value;
                    // typeof(...).Name gives the generic type name, e.g. ObservableCollectionEx`1,
                    // so this test matches any ObservableCollectionEx. The element type is told
                    // apart by the next check, which looks for a property of the collection whose
                    // type name contains the item view model name.
                    if (type.Name.Contains(typeof(ObservableCollectionEx<ColumnMainItemInConfigVM>).Name))
                    {
                        if (properties.Any(x => x.PropertyType.Name.Contains("ColumnMainItemInConfigVM")))
                        {
                            var children = parent.Value as ObservableCollectionEx<ColumnMainItemInConfigVM>;
                            // An empty collection adds nothing and moves on to its next property.
                            if (!(children?.Count > 0))
                            {
                                continue;
                            }
                            foreach (var child in children)
                            {
                                // Elements are added directly as children named after their own
                                // type; the collection's other properties are not read on this
                                // path.
                                childList.Add(new ObjectProperty
                                {
                                    Level = level,
                                    Name = child.GetType().Name,
                                    Value = child
                                });
                            }
                            // Goes on to the collection's next property, where the same tests run
                            // again.
                            continue;
                        }
                    }
                    // Same expansion for collections of stirrup item view models.
                    if (type.Name.Contains(typeof(ObservableCollectionEx<ColumnStirrupItemInConfigVM>).Name))
                    {
                        if (properties.Any(x => x.PropertyType.Name.Contains("ColumnStirrupItemInConfigVM")))
                        {
                            var children = parent.Value as ObservableCollectionEx<ColumnStirrupItemInConfigVM>;
                            if (!(children?.Count > 0))
                            {
                                continue;
                            }
                            foreach (var child in children)
                            {
                                childList.Add(new ObjectProperty
                                {
                                    Level = level,
                                    Name = child.GetType().Name,
                                    Value = child
                                });
                            }
                            continue;
                        }
                    }
                    // Same expansion for collections of corbel item view models.
                    if (type.Name.Contains(typeof(ObservableCollectionEx<ColumnCorbelItemInConfigVM>).Name))
                    {
                        if (properties.Any(x => x.PropertyType.Name.Contains("ColumnCorbelItemInConfigVM")))
                        {
                            var children = parent.Value as ObservableCollectionEx<ColumnCorbelItemInConfigVM>;
                            if (!(children?.Count > 0))
                            {
                                continue;
                            }
                            foreach (var child in children)
                            {
                                childList.Add(new ObjectProperty
                                {
                                    Level = level,
                                    Name = child.GetType().Name,
                                    Value = child
                                });
                            }
                            continue;
                        }
                    }

                    // A getter that throws, for example an indexer read without an index argument,
                    // drops only that property.
                    try
                    {
                        value = property.GetValue(parent.Value);
                    }
                    catch (Exception)
                    {
                        continue;
                    }

                    // Properties whose name contains Title are not kept, so they are also not
                    // walked further.
                    if (!property.Name.Contains("Title"))
                    {
                        childList.Add(new ObjectProperty
                        {
                            Level = level,
                            Name = property.Name,
                            Value = value
                        });
                    }
                }
            }

            // An empty list tells GetObjectRebarTypes that the walk is finished.
            return childList;
        }
    }
}
