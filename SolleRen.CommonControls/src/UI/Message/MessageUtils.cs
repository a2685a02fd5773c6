using System.Windows;

namespace SolleRen.CommonControls.UI.Message
{
    /// <summary>
    /// Short messages and questions shown over a WPF window.
    /// </summary>
    public static class MessageUtils
    {
        public static void ShowWarning(Window owner, string text, string caption)
        {
            if (owner != null)
            {
                MessageBox.Show(owner, text, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else
            {
                MessageBox.Show(text, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// True when the user answers Yes.
        /// </summary>
        public static bool AskYesNo(Window owner, string text, string caption)
        {
            var result = owner != null
                ? MessageBox.Show(owner, text, caption, MessageBoxButton.YesNo, MessageBoxImage.Question)
                : MessageBox.Show(text, caption, MessageBoxButton.YesNo, MessageBoxImage.Question);
            return result == MessageBoxResult.Yes;
        }
    }
}
