using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SolleRen.Wpf.Common
{
    /// <summary>
    /// Attached behaviour running a command with the new text each time a TextBox's text changes:
    /// &lt;TextBox common:TextChangedBehavior.Command="{Binding FilterCommand}" /&gt;.
    /// </summary>
    public class TextChangedBehavior
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached("Command", typeof(ICommand), typeof(TextChangedBehavior), new PropertyMetadata(null, OnCommandChanged));

        public static ICommand GetCommand(DependencyObject element)
        {
            return (ICommand)element.GetValue(CommandProperty);
        }

        public static void SetCommand(DependencyObject element, ICommand value)
        {
            element.SetValue(CommandProperty, value);
        }

        private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TextBox textBox)
            {
                textBox.TextChanged -= TextBoxTextChanged;
                if (e.NewValue != null)
                {
                    textBox.TextChanged += TextBoxTextChanged;
                }
            }
        }

        private static void TextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = (TextBox)sender;
            var command = GetCommand(textBox);
            if (command != null && command.CanExecute(textBox.Text))
            {
                command.Execute(textBox.Text);
            }
        }
    }
}
