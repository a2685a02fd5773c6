/*
 * Limits the ExtensionName members offered in a WPF list to those found in an allowed list.
 * Convert copies the full member array, GetValidXPositionTypes collects the names that are not
 * allowed, and RemoveValues deletes them from the copy. If any step throws, the original array is
 * shown unfiltered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows.Markup;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Wpf.Extensions.Enums;

namespace SolleRen.Revit.ReinforcementTools.Converters
{
    public class ExtensionNameByElementTypeBindingConverter : MarkupExtension, IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // The binding order is fixed: values[0] is the full member array and values[1] the
                // List<ExtensionName> of allowed names.
                var keepItems = (List<ExtensionName>)values[1];
                var allItems = (values[0] as EnumerationMember[]).ToList();
                return GetValidXPositionTypes(keepItems, allItems).ToArray();
            }
            catch
            {

            }
            
            return values[0];
        }

        public static List<EnumerationMember> GetValidXPositionTypes(List<ExtensionName> keepItems,
            List<EnumerationMember> allPositionNames)
        {
            var removeItems = new List<ExtensionName>();
            // Turns every member's Value into an ExtensionName using the type of keepItems[0]; an
            // empty keepItems or an unknown name throws and reaches the catch in Convert.
            allPositionNames.ForEach(x => { removeItems.Add((ExtensionName)Enum.Parse(keepItems[0].GetType(), x.Value.ToString())); });

            // Example: members N1, N2 and N3 with keepItems [N3] leave [N1, N2] to remove, so the
            // result holds only N3.
            foreach (var item in keepItems)
            {
                if (removeItems.Exists(x => x == item))
                {
                    removeItems.Remove(item);
                }
            }

            RemoveValues(allPositionNames, removeItems);
            return allPositionNames;
        }

        private static void RemoveValues(List<EnumerationMember> allPositionNames, List<ExtensionName> removeItems)
        {
            // Counting down keeps earlier indices stable while RemoveAt deletes entries; members
            // that fail to parse are not removed.
            for (int i = allPositionNames.Count - 1; i >= 0; i--)
            {
                if (Enum.TryParse(allPositionNames[i].Value.ToString(), out ExtensionName Item))
                {
                    if (removeItems.Contains(Item))
                    {
                        allPositionNames.RemoveAt(i);
                    }
                }
            }
        }


        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // The converter is one-way; writing a value back throws.
            throw new NotSupportedException("Not implemented");
        }

        /// <summary>
        /// Returns itself so XAML can use it directly as a markup extension.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
