using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using SolleRen.Repository.Common;
using SolleRen.Repository.Configuration;
using SolleRen.Repository.Repositories.Implementations;

namespace SolleRen.CommonControls.UI.TreeConfiguration.Classes
{
    /// <summary>
    /// Configuration manager over a repository of TConfig. A configuration saves itself through
    /// IXmlConfigurationWithPersistance&lt;TConfig&gt; (one XML file in the repository folder);
    /// a repository held in memory is edited in place and saves nothing.
    /// </summary>
    public class ConfigurationManager<TConfig> : ConfigurationManagerBase where TConfig : ConfigurationNameAndGuid, new()
    {
        private readonly ConfigurationRepository<TConfig> _repository;

        public ConfigurationManager(ConfigurationRepository<TConfig> repository)
        {
            _repository = repository ?? throw new ArgumentNullException(nameof(repository));
            foreach (var configuration in repository.Configurations)
            {
                Configurations.Add(configuration.Item);
            }
        }

        public ConfigurationRepository<TConfig> Repository => _repository;

        public override bool IsFileBased => _repository is XmlFolderConfigurationRepository<TConfig>;

        public override object DefaultConfiguration
        {
            get
            {
                var defaultName = _repository.DefaultConfigInfo?.ConfigurationName;
                return Configurations.OfType<TConfig>().FirstOrDefault(x => x.ConfigurationName == defaultName)
                       ?? Configurations.FirstOrDefault();
            }
        }

        /// <summary>
        /// Shows only the configurations the predicate accepts; null shows all.
        /// </summary>
        public void SetFilter(Predicate<TConfig> filter)
        {
            VisibleConfigurations.Filter = filter == null ? (Predicate<object>)null : x => x is TConfig config && filter(config);
        }

        public override string GetName(object configuration)
        {
            return (configuration as TConfig)?.ConfigurationName;
        }

        public override object CreateNew(string name)
        {
            var configuration = new TConfig { ConfigurationName = name };
            Configurations.Add(configuration);
            return configuration;
        }

        public override object Copy(object source, string name)
        {
            if (!(source is TConfig config))
            {
                return null;
            }

            // A copy through XML keeps exactly what a saved configuration keeps.
            var serializer = new XmlSerializer(config.GetType());
            TConfig copy;
            using (var stream = new MemoryStream())
            {
                serializer.Serialize(stream, config);
                stream.Position = 0;
                copy = (TConfig)serializer.Deserialize(stream);
            }

            copy.ConfigurationName = name;
            copy.GUID = Guid.NewGuid().ToString();
            Configurations.Add(copy);
            return copy;
        }

        public override bool Save(object configuration)
        {
            if (!IsFileBased)
            {
                return true;
            }

            if (configuration is IXmlConfigurationWithPersistance<TConfig> persistable)
            {
                Directory.CreateDirectory(((XmlFolderConfigurationRepository<TConfig>)_repository).FolderPath);
                return persistable.Persist();
            }

            return false;
        }

        public override bool Delete(object configuration)
        {
            if (!(configuration is TConfig config) || !IsFileBased)
            {
                return false;
            }

            var path = GetFilePath(config);
            if (path != null && File.Exists(path))
            {
                File.Delete(path);
            }

            Configurations.Remove(config);
            return true;
        }

        public override void SetAsDefault(object configuration)
        {
            if (_repository is XmlFolderConfigurationRepository<TConfig> folderRepository && configuration is TConfig config)
            {
                Directory.CreateDirectory(folderRepository.FolderPath);
                folderRepository.DefaultConfigFile.Save(new DefaultConfigurationNameProvider { ConfigurationName = config.ConfigurationName });
            }
        }

        /// <summary>
        /// The file a configuration was read from; for one made in this window, the file its name
        /// gives in the repository folder.
        /// </summary>
        private string GetFilePath(TConfig config)
        {
            var read = _repository.Configurations.FirstOrDefault(x => ReferenceEquals(x.Item, config));
            if (read?.FilePath != null)
            {
                return read.FilePath;
            }

            var folder = (_repository as XmlFolderConfigurationRepository<TConfig>)?.FolderPath;
            return folder == null ? null : Path.Combine(folder, config.ConfigurationName + ".xml");
        }
    }
}
