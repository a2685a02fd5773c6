using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using SolleRen.Wpf.Extensions.Base;

namespace SolleRen.CommonControls.UI.TreeConfiguration.Classes
{
    /// <summary>
    /// The configurations a tree configuration window chooses from (its cbConfigsA list), and what
    /// the window's menu does to them: new, copy, delete and save.
    /// </summary>
    public abstract class ConfigurationManagerBase : BindableBase
    {
        private object _selectedConfiguration;

        protected ConfigurationManagerBase()
        {
            VisibleConfigurations = CollectionViewSource.GetDefaultView(Configurations);
        }

        public ObservableCollection<object> Configurations { get; } = new ObservableCollection<object>();

        /// <summary>
        /// The configurations the list shows: all of them, unless a derived manager filters them.
        /// </summary>
        public ICollectionView VisibleConfigurations { get; }

        public object SelectedConfiguration
        {
            get => _selectedConfiguration;
            set => SetProperty(ref _selectedConfiguration, value);
        }

        /// <summary>
        /// The configuration the window opens on.
        /// </summary>
        public abstract object DefaultConfiguration { get; }

        /// <summary>
        /// True when the configurations are files of a folder (the configurator); false when they
        /// are held in memory only (modifying the configuration of existing reinforcement).
        /// </summary>
        public abstract bool IsFileBased { get; }

        public abstract string GetName(object configuration);

        /// <summary>
        /// Adds a configuration with default settings and returns it.
        /// </summary>
        public abstract object CreateNew(string name);

        /// <summary>
        /// Adds a copy of source under a new name and a new GUID, and returns it.
        /// </summary>
        public abstract object Copy(object source, string name);

        public abstract bool Save(object configuration);

        public abstract bool Delete(object configuration);

        /// <summary>
        /// Records the configuration as the default of its repository (file-based only).
        /// </summary>
        public abstract void SetAsDefault(object configuration);

        public bool ContainsName(string name)
        {
            foreach (var configuration in Configurations)
            {
                if (string.Equals(GetName(configuration), name, System.StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
