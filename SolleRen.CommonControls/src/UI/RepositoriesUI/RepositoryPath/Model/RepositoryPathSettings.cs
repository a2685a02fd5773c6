using System.IO;
using SolleRen.Repository.SettingsRepository;
using SolleRen.Utilities.AppDomainUtils;

namespace SolleRen.CommonControls.UI.RepositoriesUI.RepositoryPath.Model
{
    /// <summary>
    /// Where the add-in keeps its repositories (the folders of saved configurations). By default
    /// the add-in's application data folder; the user may choose another folder, for example one
    /// shared by a team. The choice is kept in RepositoryPaths.settings in the application data
    /// folder.
    /// </summary>
    public class RepositoryPathSettings
    {
        public const string SettingsFileName = "RepositoryPaths.settings";

        /// <summary>
        /// The folder chosen by the user; empty for the default.
        /// </summary>
        public string RepositoryPath = string.Empty;

        public static XmlSettingsFile<RepositoryPathSettings> SettingsFile =>
            new XmlSettingsFile<RepositoryPathSettings>(Path.Combine(ApplicationData.GetApplicationDataPath(), SettingsFileName));

        public static string GetDefaultRepositoryPath()
        {
            return ApplicationData.GetApplicationDataPath();
        }

        /// <summary>
        /// The folder the repositories are in: the chosen one, or the default.
        /// </summary>
        public static string GetRepositoryPath()
        {
            try
            {
                var chosen = SettingsFile.Load().RepositoryPath;
                return string.IsNullOrWhiteSpace(chosen) ? GetDefaultRepositoryPath() : chosen;
            }
            catch (System.Exception)
            {
                return GetDefaultRepositoryPath();
            }
        }
    }
}
