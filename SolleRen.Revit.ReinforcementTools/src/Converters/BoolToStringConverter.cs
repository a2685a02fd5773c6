/*
 * Maps a boolean to one of two texts supplied in the binding parameter, and maps the true text
 * back to true.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;

namespace SolleRen.Revit.ReinforcementTools.Converters
{
    public class BoolToStringConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// Splits ConverterParameter into the true text and the false text, as in "On;Off".
        /// </summary>
        public char Separator { get; set; } = ';';

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null parameter, or one with no separator, throws here, because both the first and
            // the second parts are read.
            var values = ((string)parameter).Split(Separator);
            var trueValue = values[0];
            var falseValue = values[1];

            if ((bool)value)
                return trueValue;

            return falseValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var values = ((string)parameter).Split(Separator);
            var trueValue = values[0];
            var falseValue = values[1];

            // Only an exact, case-sensitive match with the true text gives true; any other text,
            // including null, gives false.
            if ((string)value == trueValue)
                return true;

            return false;

        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

    }
}
