using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SolleRen.Wpf.Extensions.Converters
{
    /// <summary>
    /// true gives Visible, anything else Hidden (the element keeps its place in the layout).
    /// </summary>
    public class BoolToVisibleOrHidden : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool b && b ? Visibility.Visible : Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Visibility visibility && visibility == Visibility.Visible;
        }
    }
}
