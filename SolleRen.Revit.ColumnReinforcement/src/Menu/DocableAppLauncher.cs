/*
 * Builds the dockable menu for the column reinforcement commands in this assembly. One method
 * makes eight items from command classes, takes each caption and tooltip from localization keyed
 * by the class name, and places them in two groups: five insert, modify and update commands, then
 * three configuration commands. Because the class derives from MarshalByRefObject, a caller in
 * another application domain works with it through a proxy rather than a copy.
 */
namespace SolleRen.Revit.ColumnReinforcement.Menu
{
    using System;
    using System.Text;
    using Ac.AppApi.Controllers.Interfaces;
    using Ac.AppApi.Models.Menu;
    using Ac.Mui;
    using Ac.Mui.Utils;
    using SolleRen.Revit.ColumnReinforcement.Commands;
    using Autodesk.Revit.UI;

    /// <summary>
    /// Working with  Docable App
    /// </summary>
    [Serializable]
    public class DocableAppLauncher : MarshalByRefObject, IDocableMenuCreator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DocableAppLauncher"/> class.
        /// </summary>
        public DocableAppLauncher()
        {
        }

        /// <summary>
        /// Create menu with items
        /// </summary>
        /// <param name="uiApp">Revit UIApplication</param>
        /// <returns>DockableMenu instance</returns>
        public DocableMenu CreateDocableAplicationMenus(UIApplication uiApp)
        {
            // Each dockable item points to a command class by full name in this assembly, so
            // renaming a class without rebuilding breaks that entry.
            var assemblyLocation = System.Reflection.Assembly.GetExecutingAssembly().Location;

            // The menu starts with no groups; the two groups built below are appended to it in
            // order, insert/modify/update first and configuration second.
            var docableMenu = new DocableMenu();

            // The first argument and the class name are the same type name, so each item's id
            // equals its command class.
            var createCommand = new DockableMenuItem(typeof(cCreateColumnReinforcement).FullName, Localization.GetString(nameof(cCreateColumnReinforcement)), assemblyLocation, typeof(cCreateColumnReinforcement).FullName, null)
            {
                // The tooltip key is the class name plus "Tooltip", so cCreateColumnReinforcement
                // reads "cCreateColumnReinforcementTooltip". The one-argument GetString gets no
                // default text, so the resources need both that key and the bare class name.
                ToolTip = Localization.GetString(nameof(cCreateColumnReinforcement) + "Tooltip"),
            };

            var modifyCommand = new DockableMenuItem(typeof(cModifyColumnReinforcement).FullName, Localization.GetString(nameof(cModifyColumnReinforcement)), assemblyLocation, typeof(cModifyColumnReinforcement).FullName, null)
            {
                ToolTip = Localization.GetString(nameof(cModifyColumnReinforcement) + "Tooltip"),
            };

            var updateCommand = new DockableMenuItem(typeof(cUpdateColumnReinforcement).FullName, Localization.GetString(nameof(cUpdateColumnReinforcement)), assemblyLocation, typeof(cUpdateColumnReinforcement).FullName, null)
            {
                ToolTip = Localization.GetString(nameof(cUpdateColumnReinforcement) + "Tooltip"),
            };

            // This item starts the link-based update command cUpdateByColumnLinkReinforcement. It
            // sits in the same group as the plain update command.
            var updateCommandByWallInfo = new DockableMenuItem(typeof(cUpdateByColumnLinkReinforcement).FullName, Localization.GetString(nameof(cUpdateByColumnLinkReinforcement)), assemblyLocation, typeof(cUpdateByColumnLinkReinforcement).FullName, null)
            {
                ToolTip = Localization.GetString(nameof(cUpdateByColumnLinkReinforcement) + "Tooltip"),
            };

            var deleteCommand = new DockableMenuItem(typeof(cDeleteColumnReinforcement).FullName, Localization.GetString(nameof(cDeleteColumnReinforcement)), assemblyLocation, typeof(cDeleteColumnReinforcement).FullName, null)
            {
                ToolTip = Localization.GetString(nameof(cDeleteColumnReinforcement) + "Tooltip"),
            };

            // Unlike the item captions, the group caption passes a second argument with English
            // text next to its resource key.
            DocableMenuGroup menuItem0 = new DocableMenuGroup()
            {
                Definition =
                {
                    Text = Localization.GetString("buttonInsertModifyUpdate", "Insert/Modify/Update"),
                },
            };
            // Items are added as create, modify, update, update by link, then delete. This matches
            // the order the ribbon uses for these commands.
            menuItem0.MenuItems.Add(createCommand);
            menuItem0.MenuItems.Add(modifyCommand);
            menuItem0.MenuItems.Add(updateCommand);
            menuItem0.MenuItems.Add(updateCommandByWallInfo);
            menuItem0.MenuItems.Add(deleteCommand);

            // This group is added first, so it comes before the configuration group in MenuGroups.
            docableMenu.MenuGroups.Add(menuItem0);

            // Configuration
            var cfgCommand = new DockableMenuItem(typeof(cColumnReinforcementConfigurator).FullName, Localization.GetString(nameof(cColumnReinforcementConfigurator)), assemblyLocation, typeof(cColumnReinforcementConfigurator).FullName, null)
            {
                ToolTip = Localization.GetString(nameof(cColumnReinforcementConfigurator) + "Tooltip"),
            };

            // This item starts cColumnLink, the same command the ribbon shows in its configuration
            // stack.
            var wallLink = new DockableMenuItem(typeof(cColumnLink).FullName, Localization.GetString(nameof(cColumnLink)), assemblyLocation, typeof(cColumnLink).FullName, null)
            {
                ToolTip = Localization.GetString(nameof(cColumnLink) + "Tooltip"),
            };

            // Only three configuration items are shown here; family loading and help appear on the
            // ribbon only.
            var configPath = new DockableMenuItem(typeof(cConfigurePaths).FullName, Localization.GetString(nameof(cConfigurePaths)), assemblyLocation, typeof(cConfigurePaths).FullName, null)
            {
                ToolTip = Localization.GetString(nameof(cConfigurePaths) + "Tooltip"),
            };

            // Like the first group, this caption passes "Configuration" as English text next to
            // the "buttonConfiguration" key.
            DocableMenuGroup menuItem1 = new DocableMenuGroup()
            {
                Definition =
                {
                    Text = Localization.GetString("buttonConfiguration", "Configuration"),
                },
            };
            // Configurator, link and paths are added in this order, the same order the ribbon
            // shows them.
            menuItem1.MenuItems.Add(cfgCommand);
            menuItem1.MenuItems.Add(wallLink);
            menuItem1.MenuItems.Add(configPath);

            docableMenu.MenuGroups.Add(menuItem1);

            // The returned menu holds two groups with eight items in all, five in the first group
            // and three in the second.
            return docableMenu;
        }
    }
}
