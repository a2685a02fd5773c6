using System.IO;
using SolleRen.Repository.Configuration;
using SolleRen.Repository.Files;
using SolleRen.Repository.SettingsRepository;

namespace SolleRen.Repository.Repositories.Implementations
{
    /// <summary>
    /// The configurations saved as XML files in one folder, one configuration per file. The name of
    /// the default configuration is kept beside them in a settings file, which is not an .xml file
    /// and so is never listed as a configuration.
    /// </summary>
    public class XmlFolderConfigurationRepository<T> : ConfigurationRepository<T> where T : ConfigurationNameAndGuid
    {
        public const string DefaultConfigurationFileName = "DefaultConfiguration.settings";

        public XmlFolderConfigurationRepository(string folderPath)
            : base(XmlFilesFolder.ReadAll<T>(folderPath))
        {
            FolderPath = folderPath;
        }

        public string FolderPath { get; }

        public XmlSettingsFile<DefaultConfigurationNameProvider> DefaultConfigFile =>
            new XmlSettingsFile<DefaultConfigurationNameProvider>(Path.Combine(FolderPath, DefaultConfigurationFileName));

        public override DefaultConfigurationNameProvider DefaultConfigInfo => DefaultConfigFile.Load();
    }
}
