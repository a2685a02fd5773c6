namespace SolleRen.CommonControls.UI.RepositoriesUI.RepositoryPath.View
{
    /// <summary>
    /// Opens the window that sets where the saved configurations are kept.
    /// </summary>
    public class ConfigurePathsShower
    {
        private string _helpUrl;

        public ConfigurePathsShower SetHelpUrl(string helpUrl)
        {
            _helpUrl = helpUrl;
            return this;
        }

        /// <summary>
        /// True when the user saved a choice.
        /// </summary>
        public bool? ShowDialog()
        {
            return new ConfigurePathsWindow(_helpUrl).ShowDialog();
        }
    }
}
