/*
 * Fluent builder that gathers the settings of a tab with add and remove buttons and turns them
 * into a TreeViewTabProviderWithAddRemove. Each setter stores one value and returns the same
 * builder, so calls can be chained. Build reads the stored values without clearing them, so a
 * builder reused for several tabs keeps every earlier value unless a setter replaces it. The inner
 * image starts as a fixed pack URI into this assembly's CNC tab images until SetTabInnerImage is
 * called.
 */
using SolleRen.CommonControls.UI.TreeConfiguration.Classes;
using SolleRen.Revit.FramingExtensions4D.Classes.Utils;
using SolleRen.Wpf.Extensions.EventsHandlers.WeakAction;

namespace SolleRen.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.Cnc
{
    public class AddRemoveConfigurationTabBuilder
    {
        private string _tagName;
        private string _displayName;
        /// <summary>
        /// Default inner image, kept when SetTabInnerImage is never called.
        /// </summary>
        private string _tabInnerImage = "pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\\Forms\\PartConfiguration\\Resources\\Images\\Tabs\\CNC\\SidingNailing_Tab_2D.png";
        private bool _tabOutterImageVisible;
        private string _groupBoxDisplayName;
        /// <summary>
        /// Both weak actions are passed unchanged to the provider's constructor in Build.
        /// </summary>
        private WeakAction<TreeViewTabProviderWithAddRemove> _addTabAction;
        private WeakAction<TreeViewTabProviderWithAddRemove> _removeTabAction;
        private object _dataContext;

        public static AddRemoveConfigurationTabBuilder InitNew()
        {
            return new AddRemoveConfigurationTabBuilder();
        }

        public AddRemoveConfigurationTabBuilder SetTagName(string tagName)
        {
            _tagName = tagName;
            return this;
        }

        public AddRemoveConfigurationTabBuilder SetDisplayName(string displayName)
        {
            _displayName = displayName;
            return this;
        }

        public AddRemoveConfigurationTabBuilder SetTabInnerImage(string tabInnerImage)
        {
            _tabInnerImage = tabInnerImage;
            return this;
        }

        public AddRemoveConfigurationTabBuilder SetAddTabAction(WeakAction<TreeViewTabProviderWithAddRemove> action)
        {
            _addTabAction = action;
            return this;
        }

        public AddRemoveConfigurationTabBuilder SetRemoveTabAction(WeakAction<TreeViewTabProviderWithAddRemove> action)
        {
            _removeTabAction = action;
            return this;
        }

        public AddRemoveConfigurationTabBuilder SetDataContext(object dataContext)
        {
            _dataContext = dataContext;
            return this;
        }

        /// <summary>
        /// Each call makes a new provider. The actions go in through the constructor and the other
        /// values through an object initializer, which runs after the constructor and so replaces
        /// anything the constructor set for those properties.
        /// </summary>
        public TreeViewTabProviderWithAddRemove Build()
        {
            return
                new TreeViewTabProviderWithAddRemove(_addTabAction, _removeTabAction)
                {
                    TAG = _tagName,
                    DisplayName = _displayName,
                    TabInnerImage = _tabInnerImage,
                    TabOutterImageVisible = _tabOutterImageVisible,
                    GroupBoxDisplayName = _groupBoxDisplayName,
                    Data = _dataContext
                };
        }
    }
}
