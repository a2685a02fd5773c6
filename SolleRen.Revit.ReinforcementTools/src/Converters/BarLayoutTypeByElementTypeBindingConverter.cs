/*
 * Narrows an array of BarLayoutType members bound in WPF to the types listed as allowed, returning
 * a filtered array. Convert copies the full array, and GetValidXTypes derives the disallowed types
 * from it. RemoveValues then deletes those from the copy. Any exception, including one caused by
 * an empty allowed list, returns the original array unchanged.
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
    public class BarLayoutTypeByElementTypeBindingConverter : MarkupExtension, IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Expects values[1] to be a List<BarLayoutType> and values[0] an EnumerationMember
                // array; other shapes throw and are caught.
                var keepItems = (List<BarLayoutType>)values[1];
                var allItems = (values[0] as EnumerationMember[]).ToList();
                return GetValidXTypes(keepItems, allItems).ToArray();
            }
            catch
            {

            }

            return values[0];
        }
        
        public static List<EnumerationMember> GetValidXTypes(List<BarLayoutType> keepItems,
            List<EnumerationMember> allItems)
        {
            var removeItems = new List<BarLayoutType>();
            // Every member starts out as a removal candidate; the enum type is taken from
            // keepItems[0], which throws when keepItems is empty.
            allItems.ForEach(x => { removeItems.Add((BarLayoutType)Enum.Parse(keepItems[0].GetType(), x.Value.ToString())); });

            // Example: members X, Y and Z with keepItems [X, Z] leave only Y to remove, so the
            // result is [X, Z].
            foreach (var item in keepItems)
            {
                if (removeItems.Exists(x => x == item))
                {
                    removeItems.Remove(item);
                }
            }

            // allItems is modified in place and also returned; Convert passes a fresh copy, so the
            // bound array is left untouched.
            RemoveValues(allItems, removeItems);
            return allItems;
        }

        private static void RemoveValues(List<EnumerationMember> allRowPositions, List<BarLayoutType> removeItems)
        {
            // Iterating from the end keeps indices valid after RemoveAt; unparsable member values
            // are left in place.
            for (int i = allRowPositions.Count - 1; i >= 0; i--)
            {
                if (Enum.TryParse(allRowPositions[i].Value.ToString(), out BarLayoutType Item))
                {
                    if (removeItems.Contains(Item))
                    {
                        allRowPositions.RemoveAt(i);
                    }
                }
            }
        }


        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only source-to-target conversion is supported.
            throw new NotSupportedException("Not implemented");
        }

        /// <summary>
        /// Lets XAML use the converter directly as a markup extension.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
