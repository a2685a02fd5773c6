namespace SolleRen.Revit.ColumnReinforcement.Menu
{
    using System.Drawing;
    using Ac.Mui;
    using SolleRen.Revit.ColumnReinforcement.Commands;
    using Autodesk.Revit.UI;

    /// <summary>
    /// Builds the ribbon panel once per startup, using one shared static menu builder.
    /// </summary>
    internal class CreateMenu
    {
        /// <summary>
        /// Flag that checked if action is called via Add - In Manager and not from OnStartup
        /// </summary>
        static public bool InitializedFromRevitStartUp = false;

        /// <summary>
        /// Static so CreateNewStyleMenu and later visibility updates use the builder made in
        /// Create.
        /// </summary>
        private static SolleRen.Revit.MenuBuilder.Ribbon.MenuBuilder _menuBuilder;

        /// <summary>
        /// Create method
        /// </summary>
        /// <param name="application">UIControlledApplication</param>
        public static void Create(UIControlledApplication application)
        {
            // The language is set before the builder exists, because the builder resolves captions
            // through GetLocalizedString.
            Ac.Mui.Localization.Language = SolleRen.Utilities.AppDomainUtils.ConfigAppDomain.GetDesiredLanguage("en");

            // The assembly path lets push buttons find the command classes; the callbacks supply
            // text, images and the help link when they are needed.
            _menuBuilder = new SolleRen.Revit.MenuBuilder.Ribbon.MenuBuilder(application,
                System.Reflection.Assembly.GetExecutingAssembly().Location,
                GetLocalizedString,
                GetLocalizedBitmap,
                GetEHelpLink);

            // Tab and panel names are read now, so they reflect the package and component loaded
            // at this point.
            CreateNewStyleMenu(GetTabName(), GetPanelName());
        }

        /// <summary>
        /// Get panel name
        /// </summary>
        /// <returns>Name of current component</returns>
        public static string GetPanelName()
        {
            return CurrentComponent.Component.DisplayName;
        }

        /// <summary>
        /// Get tab name
        /// </summary>
        /// <returns>Name of ribbon tab from package</returns>
        public static string GetTabName()
        {
            // The package setting wins; the component value is used only when the package gives
            // null, empty or whitespace.
            string name = CurrentPackage.Package.Parameters.GetValue("RibbonTabName");

            if (string.IsNullOrWhiteSpace(name))
            {
                name = CurrentComponent.Component.Parameters.GetValue("RibbonTabName");
            }

            // This may still be empty if neither source sets the name.
            return name;
        }

        /// <summary>
        /// Create new style menu
        /// </summary>
        /// <param name="tabName">Ribbon tab name</param>
        /// <param name="panelName">Ribbon panel name</param>
        private static void CreateNewStyleMenu(string tabName, string panelName)
        {
            var createRibbon = new CreateRibbon(_menuBuilder);
            var menu = new SolleRen.Revit.MenuBuilder.Ribbon.Menu(_menuBuilder);

            // Items appear in the order added, so moving these lines reorders the ribbon.
            _menuBuilder.AddMenuItem(createRibbon.CreateReinfInsertMenuItem());
            _menuBuilder.AddMenuItem(menu.CreateSeparator("FirstSeparator"));

            _menuBuilder.AddMenuItem(createRibbon.CreateReinfModifyMenuItem());
            _menuBuilder.AddMenuItem(menu.CreateSeparator());

            _menuBuilder.AddMenuItem(createRibbon.CreateReinfUpdateMenuItem());
            _menuBuilder.AddMenuItem(menu.CreateSeparator());

            _menuBuilder.AddMenuItem(createRibbon.CreateReinfConfigMenuItem());

            // Visibility can change only after BuildMenu has created the items.
            _menuBuilder.BuildMenu(tabName, panelName);

            // The "Logs" item and "logSeparator" are hidden after the build, so they are never
            // shown on this panel.
            _menuBuilder.UpdateMenuItemVisibility(tabName, panelName, "Logs", false);
            _menuBuilder.UpdateMenuItemVisibility(tabName, panelName, "logSeparator", false);
        }

        /// <summary>
        /// Get localized string from resource
        /// </summary>
        /// <param name="key">string for translation</param>
        /// <returns>returns the translated string, or <see langword="null"/> if the value of the specified key is null.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetLocalizedString(string key)
        {
            return Ac.Mui.Localization.GetString(key);
        }

        /// <summary>
        /// Get localized image from resource
        /// </summary>
        /// <param name="key">component resources key</param>
        /// <returns>Returns Bitmap image</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Bitmap GetLocalizedBitmap(string key)
        {
            return GetImageFromResource(key);
        }

        /// <summary>
        /// Gets the e help link.
        /// </summary>
        /// <returns>The e help link.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetEHelpLink()
        {
            return cEHelp.GetHelpURL();
        }

        /// <summary>
        /// Get image from the properties/resource
        /// </summary>
        /// <param name="name">Name of image</param>
        /// <returns>Image</returns>
        private static Bitmap GetImageFromResource(string name)
        {
            // A missing key gives null, and a resource that is not a Bitmap also gives null
            // because of the as cast.
            object obj = Properties.Resources.ResourceManager.GetObject(name);

            if (obj != null)
            {
                return obj as Bitmap;
            }

            return null;
        }
    }

    /// <summary>
    /// Set methods for new and old type creating menus
    /// </summary>
    public class CreateRibbon
    {
        private SolleRen.Revit.MenuBuilder.Ribbon.MenuBuilder _menuBuilder;
        private SolleRen.Revit.MenuBuilder.Ribbon.Menu _menu;

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateRibbon"/> class.
        /// </summary>
        /// <param name="menuBuilder">Instance of Menu Builder</param>
        public CreateRibbon(SolleRen.Revit.MenuBuilder.Ribbon.MenuBuilder menuBuilder)
        {
            _menuBuilder = menuBuilder;
            _menu = new SolleRen.Revit.MenuBuilder.Ribbon.Menu(_menuBuilder);
        }

        /// <summary>
        /// Create the column ReinforcementInsert menu item
        /// </summary>
        /// <returns>Menu bar item</returns>
        public SolleRen.Revit.MenuBuilder.Ribbon.IMenuItem CreateReinfInsertMenuItem()
        {
            var menuBarItem = _menu.CreatePushItem<cCreateColumnReinforcement>();
            return menuBarItem;
        }

        /// <summary>
        /// Create the column ReinforcementModify menu item
        /// </summary>
        /// <returns>Menu bar item</returns>
        public SolleRen.Revit.MenuBuilder.Ribbon.IMenuItem CreateReinfModifyMenuItem()
        {
            var menuBarItem = _menu.CreatePushItem<cModifyColumnReinforcement>();
            return menuBarItem;
        }

        /// <summary>
        /// Create the column ReinforcementUpdate menu item
        /// </summary>
        /// <returns>Menu bar item</returns>
        public SolleRen.Revit.MenuBuilder.Ribbon.IMenuItem CreateReinfUpdateMenuItem()
        {
            // The update, update-by-link and delete buttons share one stack in this order.
            var menuBarItem = _menu.CreateStackMenuItem(new SolleRen.Revit.MenuBuilder.Ribbon.StackMenuItem()
            {
                Name = "updateReinforcement",
                Items = new System.Collections.Generic.List<SolleRen.Revit.MenuBuilder.Ribbon.IMenuItem>()
                {
                    _menu.CreatePushItem<cUpdateColumnReinforcement>(),
                    _menu.CreatePushItem<cUpdateByColumnLinkReinforcement>(),
                    _menu.CreatePushItem<cDeleteColumnReinforcement>(),
                },
            });

            return menuBarItem;
        }

        /// <summary>
        /// Create the column ReinforcementConfig menu item
        /// </summary>
        /// <returns>Menu bar item</returns>
        public SolleRen.Revit.MenuBuilder.Ribbon.IMenuItem CreateReinfConfigMenuItem()
        {
            var menuBarItem = _menu.CreateStackMenuItem(new SolleRen.Revit.MenuBuilder.Ribbon.StackMenuItem()
            {
                Name = "configuration",
                Items = new System.Collections.Generic.List<SolleRen.Revit.MenuBuilder.Ribbon.IMenuItem>
                {
                    _menu.CreatePushItem<cColumnReinforcementConfigurator>(),
                    _menu.CreatePushItem<cColumnLink>(),
                    _menu.CreatePullDownItem(
                        "settingsPullDown",
                        @"",
                        new System.Collections.Generic.List<SolleRen.Revit.MenuBuilder.Ribbon.IMenuItem>
                        {
                            _menu.CreatePushItem<cConfigurePaths>(),
                            _menu.CreateSeparator(),
                            _menu.CreatePushItem<cLoadFamilies>(),
                            _menu.CreateSeparator(),
                            _menu.CreatePushItem<cEHelp>(),
                        },
                        true),
                },
            });

            return menuBarItem;
        }
    }
}
