/*
 * Normalizes a bound value into a non-negative double rounded to two decimals. CheckDouble applies
 * the same rules in both binding directions.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;

namespace SolleRen.Revit.ReinforcementTools.Converters
{
    public class DoubleConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            value = CheckDouble(value);
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            value = CheckDouble(value);
            return value;
        }
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        /// <summary>
        /// Any failure, such as null input or text that cannot be parsed, yields 0 instead of
        /// letting an error reach the binding.
        /// </summary>
        private object CheckDouble(object value) 
        {
            double DefaultReturnValue = 0;
            try
            {
                double doubleValue = 0;
                if (value is double) doubleValue = (double)value;
                else
                {
                    // Rewrites either separator into the current culture's decimal separator
                    // before parsing, so "2.5" and "2,5" both read as 2.5 under a comma culture.
                    if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ".")
                        doubleValue = double.Parse((value!.ToString()!).Replace(',', '.'));
                    else
                        doubleValue = double.Parse((value!.ToString()!).Replace('.', ','));
                }
                // Negative numbers are clamped to 0 rather than rejected.
                if (doubleValue < 0) return DefaultReturnValue;

                // For example, 3.14159 becomes 3.14.
                return Math.Round(doubleValue, 2);
            }
            catch (Exception)
            {
                return DefaultReturnValue;
            }
        }
    }
}
