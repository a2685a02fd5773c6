using System;
using System.Linq;
using System.Windows;
using Localization = Ac.Mui.Localization;
using Autodesk.Revit.UI;
using SolleRen.Common.UI;
using SolleRen.CommonControls.UI.GetValueViews;
using SolleRen.CommonControls.UI.Message;
using SolleRen.CommonControls.UI.TreeConfiguration.Classes;
using SolleRen.Repository.Configuration;
using SolleRen.Repository.Repositories.Implementations;

namespace SolleRen.CommonControls.UI.TreeConfiguration
{
    /// <summary>
    /// Opens a TreeConfigMainWindow on the configurations of a repository. The window edits one
    /// configuration at a time through a TVm, made from the selected configuration
    /// (TVm needs a constructor taking the configuration). Derived showers name the window (the
    /// GUID keeps its size and place), say where the configurations come from when no repository
    /// is given, and merge the tab templates into the window.
    /// </summary>
    public class TMainWindow2Shower<TVm> where TVm : TreeWindowVM
    {
        private bool _modifyExisting;

        public TMainWindow2Shower(string guid)
        {
            WindowGuid = guid;
        }

        public string WindowGuid { get; }

        public ConfigurationManagerBase ConfigManager { get; protected set; }

        /// <summary>
        /// The window, kept in an object field so that the shower's type loads where WPF cannot
        /// (Mono): a command then reaches ShowForm before any window type is needed.
        /// </summary>
        public TreeConfigMainWindow Form { get => (TreeConfigMainWindow)_form; protected set => _form = value; }

        private object _form;

        /// <summary>
        /// The view model of the configuration shown now.
        /// </summary>
        public TVm ViewModel { get; private set; }

        /// <summary>
        /// Shows the window of the shower derived for TVm. repository is a ConfigurationRepository
        /// of the configurations to choose from; null means the shower's own saved configurations.
        /// configurationsEditable false hides new/copy/delete; modifyExisting true edits the given
        /// configuration in place (nothing is written to a file). owner picks the tree node the
        /// window opens on. Returns the dialog result: true after OK.
        /// </summary>
        public static bool? ShowForm(UIApplication uiApp, string title, object repository,
            bool configurationsEditable = true, bool modifyExisting = false, object owner = null)
        {
            return CreateShower().Show(uiApp, title, repository, configurationsEditable, modifyExisting, owner);
        }

        /// <summary>
        /// The shower class made for TVm: the one class of TVm's assembly that derives from this
        /// one and has a parameterless constructor.
        /// </summary>
        private static TMainWindow2Shower<TVm> CreateShower()
        {
            Type[] types;
            try
            {
                types = typeof(TVm).Assembly.GetTypes();
            }
            catch (System.Reflection.ReflectionTypeLoadException e)
            {
                // Types whose dependencies cannot be loaded are left out.
                types = e.Types.Where(t => t != null).ToArray();
            }

            var showerType = types
                .FirstOrDefault(t => !t.IsAbstract && typeof(TMainWindow2Shower<TVm>).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null);
            if (showerType == null)
            {
                throw new InvalidOperationException("No window shower is defined for " + typeof(TVm).Name + ".");
            }

            return (TMainWindow2Shower<TVm>)Activator.CreateInstance(showerType);
        }

        public bool? Show(UIApplication uiApp, string title, object repository,
            bool configurationsEditable, bool modifyExisting, object owner)
        {
            _modifyExisting = modifyExisting;
            ConfigManager = CreateConfigManager(uiApp, repository);

            Form = new TreeConfigMainWindow { Title = title };
            ConfigurabelWindowSettingsAutomatic.BindWindowSettingsToFile(Form, WindowGuid + ".xml", true, true);
            SetTemplateDictionaries(Form);
            Form.SetConfigurationsEditable(configurationsEditable && ConfigManager.IsFileBased);
            OnFormCreated(uiApp, Form);

            Form.cbConfigsA.ItemsSource = ConfigManager.VisibleConfigurations;
            Form.cbConfigsA.SelectionChanged += (s, e) => LoadConfiguration(Form.cbConfigsA.SelectedItem);
            Form.NewRequested += (s, e) => NewConfiguration();
            Form.CopyRequested += (s, e) => CopyConfiguration();
            Form.DeleteRequested += (s, e) => DeleteConfiguration();
            Form.SaveRequested += (s, e) => ConfigManager.Save(ConfigManager.SelectedConfiguration);
            Form.OkRequested += (s, e) => Ok();

            Form.cbConfigsA.SelectedItem = ConfigManager.DefaultConfiguration;
            Form.SelectNode(GetNodeTag(owner));

            return Form.ShowDialog();
        }

        /// <summary>
        /// The configurations the window chooses from. The default wraps the given repository; a
        /// shower whose window opens with no repository overrides this.
        /// </summary>
        protected virtual ConfigurationManagerBase CreateConfigManager(UIApplication uiApp, object repository)
        {
            if (repository == null)
            {
                throw new ArgumentNullException(nameof(repository));
            }

            // Finds TConfig of the ConfigurationRepository<TConfig> the repository derives from.
            var type = repository.GetType();
            while (type != null && !(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(ConfigurationRepository<>)))
            {
                type = type.BaseType;
            }

            if (type == null)
            {
                throw new ArgumentException("Not a configuration repository.", nameof(repository));
            }

            var managerType = typeof(ConfigurationManager<>).MakeGenericType(type.GetGenericArguments()[0]);
            return (ConfigurationManagerBase)Activator.CreateInstance(managerType, repository);
        }

        /// <summary>
        /// Merges the dictionaries of the tab templates into the window.
        /// </summary>
        protected virtual void SetTemplateDictionaries(TreeConfigMainWindow form)
        {
        }

        /// <summary>
        /// Called once the window exists, before it is shown, to add controls of the derived
        /// shower.
        /// </summary>
        protected virtual void OnFormCreated(UIApplication uiApp, TreeConfigMainWindow form)
        {
        }

        /// <summary>
        /// The TAG of the tree node that edits the given owner; null opens the first node.
        /// </summary>
        protected virtual string GetNodeTag(object owner)
        {
            return null;
        }

        protected virtual TVm CreateViewModel(object configuration)
        {
            return (TVm)Activator.CreateInstance(typeof(TVm), configuration);
        }

        private void LoadConfiguration(object configuration)
        {
            ConfigManager.SelectedConfiguration = configuration;
            ViewModel = configuration == null ? null : CreateViewModel(configuration);
            Form.DataContext = ViewModel;
        }

        private string AskName(string question, string name)
        {
            while (true)
            {
                // A closed window cannot be shown again: each try asks in a new one, with the name last typed.
                var view = new GetValue(false)
                {
                    Owner = Form,
                    Title = Form.Title,
                    labelValue = { Content = question },
                    tbValue = { Text = name }
                };
                if (view.ShowDialog() != true)
                {
                    return null;
                }

                name = view.tbValue.Text?.Trim();
                if (string.IsNullOrEmpty(name) || name.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0)
                {
                    MessageUtils.ShowWarning(Form, Localization.GetString("messageInvalidConfigurationName", "The name is not valid."), Form.Title);
                }
                else if (ConfigManager.ContainsName(name))
                {
                    MessageUtils.ShowWarning(Form, Localization.GetString("messageConfigurationNameExists", "A configuration with this name exists."), Form.Title);
                }
                else
                {
                    return name;
                }
            }
        }

        private void NewConfiguration()
        {
            var name = AskName(Localization.GetString("labelNewConfigurationName", "Name of the new configuration"), "");
            if (name == null)
            {
                return;
            }

            var configuration = ConfigManager.CreateNew(name);
            ConfigManager.Save(configuration);
            Form.cbConfigsA.SelectedItem = configuration;
        }

        private void CopyConfiguration()
        {
            var source = ConfigManager.SelectedConfiguration;
            if (source == null)
            {
                return;
            }

            var name = AskName(Localization.GetString("labelNewConfigurationName", "Name of the new configuration"), ConfigManager.GetName(source) + " - Copy");
            if (name == null)
            {
                return;
            }

            var configuration = ConfigManager.Copy(source, name);
            ConfigManager.Save(configuration);
            Form.cbConfigsA.SelectedItem = configuration;
        }

        private void DeleteConfiguration()
        {
            var configuration = ConfigManager.SelectedConfiguration;
            if (configuration == null)
            {
                return;
            }

            var question = Localization.GetString("messageDeleteConfiguration", "Delete the configuration?") + " " + ConfigManager.GetName(configuration);
            if (!MessageUtils.AskYesNo(Form, question, Form.Title))
            {
                return;
            }

            ConfigManager.Delete(configuration);
            Form.cbConfigsA.SelectedItem = ConfigManager.DefaultConfiguration;
        }

        /// <summary>
        /// Saves the configuration shown (in place when modifying existing reinforcement), makes it
        /// the default of the configurator, and closes with true.
        /// </summary>
        private void Ok()
        {
            var configuration = ConfigManager.SelectedConfiguration;
            if (configuration != null && !_modifyExisting)
            {
                if (!ConfigManager.Save(configuration))
                {
                    return;
                }

                ConfigManager.SetAsDefault(configuration);
            }

            Form.DialogResult = true;
        }
    }
}
