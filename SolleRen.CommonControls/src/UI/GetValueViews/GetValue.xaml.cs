using System.Globalization;
using System.Windows;
using System.Windows.Input;
using Localization = Ac.Mui.Localization;

namespace SolleRen.CommonControls.UI.GetValueViews
{
    /// <summary>
    /// Asks the user for one value: labelValue is the question, tbValue the answer. OK closes with
    /// true. With numericOnly, only characters of a plain number can be typed.
    /// </summary>
    public partial class GetValue : Window
    {
        private readonly bool _numericOnly;

        public GetValue(bool numericOnly)
        {
            _numericOnly = numericOnly;
            InitializeComponent();
            buttonOK.Content = Localization.GetString("buttonOK", "OK");
            buttonCancel.Content = Localization.GetString("buttonCancel", "Cancel");
            Loaded += (s, e) =>
            {
                tbValue.Focus();
                tbValue.SelectAll();
            };
        }

        private void TbValuePreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!_numericOnly)
            {
                return;
            }

            var separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            foreach (var c in e.Text)
            {
                if (!char.IsDigit(c) && c != '-' && !separator.Contains(c.ToString()))
                {
                    e.Handled = true;
                    return;
                }
            }
        }

        private void OkClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
