using System;
using System.IO;
using System.Windows;
using Localization = Ac.Mui.Localization;
using SolleRen.CommonControls.UI.RepositoriesUI.RepositoryPath.Model;

namespace SolleRen.CommonControls.UI.RepositoriesUI.RepositoryPath.View
{
    /// <summary>
    /// Edits RepositoryPathSettings: the folder the saved configurations are kept in. OK saves the
    /// choice and closes with true.
    /// </summary>
    public partial class ConfigurePathsWindow : Window
    {
        private readonly string _helpUrl;

        public ConfigurePathsWindow(string helpUrl)
        {
            _helpUrl = helpUrl;
            InitializeComponent();
            Title = Localization.GetString("cConfigurePaths", "Configure Paths");
            labelPath.Text = Localization.GetString("labelConfigurationsFolder", "Configurations folder");
            cbDefault.Content = Localization.GetString("labelDefaultFolder", "Default folder");
            buttonHelp.Content = Localization.GetString("buttonHelp", "Help");
            buttonOK.Content = Localization.GetString("buttonOK", "OK");
            buttonCancel.Content = Localization.GetString("buttonCancel", "Cancel");
            buttonHelp.IsEnabled = !string.IsNullOrWhiteSpace(_helpUrl);

            var chosen = RepositoryPathSettings.SettingsFile.Load().RepositoryPath;
            cbDefault.IsChecked = string.IsNullOrWhiteSpace(chosen);
            tbPath.Text = string.IsNullOrWhiteSpace(chosen) ? RepositoryPathSettings.GetDefaultRepositoryPath() : chosen;
        }

        private void DefaultChanged(object sender, RoutedEventArgs e)
        {
            var isDefault = cbDefault.IsChecked == true;
            tbPath.IsEnabled = !isDefault;
            buttonBrowse.IsEnabled = !isDefault;
            if (isDefault)
            {
                tbPath.Text = RepositoryPathSettings.GetDefaultRepositoryPath();
            }
        }

        private void BrowseClick(object sender, RoutedEventArgs e)
        {
            using (var dialog = new System.Windows.Forms.FolderBrowserDialog { SelectedPath = tbPath.Text })
            {
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    tbPath.Text = dialog.SelectedPath;
                }
            }
        }

        private void HelpClick(object sender, RoutedEventArgs e)
        {
            Ac.Gui.Controls.HttpLinkLauncher.OpenLink(_helpUrl);
        }

        private void OkClick(object sender, RoutedEventArgs e)
        {
            var isDefault = cbDefault.IsChecked == true;
            var path = tbPath.Text?.Trim();
            if (!isDefault && (string.IsNullOrEmpty(path) || !Path.IsPathRooted(path)))
            {
                MessageBox.Show(this, Localization.GetString("messageInvalidFolder", "Choose a full folder path."), Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            try
            {
                if (!isDefault)
                {
                    Directory.CreateDirectory(path);
                }

                RepositoryPathSettings.SettingsFile.Save(new RepositoryPathSettings { RepositoryPath = isDefault ? string.Empty : path });
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            DialogResult = true;
        }
    }
}
