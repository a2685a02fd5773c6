/*
 * Reduces a bound array of BarShape members to the shapes named in an allowed list. Convert copies
 * the member array and hands it to GetValidXTypes, which computes the shapes to drop. RemoveValues
 * then deletes those shapes from the copy. When the inputs are missing, of the wrong type or
 * unparsable, Convert returns the first binding value as it is.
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
    public class BarShapeByElementTypeBindingConverter : MarkupExtension, IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // values[1] is the allowed shapes and values[0] the offered members; the order of
                // the bindings matters.
                var keepItems = (List<BarShape>)values[1];
                var allItems = (values[0] as EnumerationMember[]).ToList();
                return GetValidXTypes(keepItems, allItems).ToArray();
            }
            catch
            {

            }

            return values[0];
        }
        
        public static List<EnumerationMember> GetValidXTypes(List<BarShape> keepItems,
            List<EnumerationMember> allItems)
        {
            var removeItems = new List<BarShape>();
            // Builds the removal list by parsing each member's Value with the enum type of
            // keepItems[0], so an empty allowed list throws.
            allItems.ForEach(x => { removeItems.Add((BarShape)Enum.Parse(keepItems[0].GetType(), x.Value.ToString())); });

            // Striking each allowed shape from the removal list leaves only disallowed ones; for
            // example, members P and Q with keepItems [Q] remove P.
            foreach (var item in keepItems)
            {
                if (removeItems.Exists(x => x == item))
                {
                    removeItems.Remove(item);
                }
            }

            RemoveValues(allItems, removeItems);
            return allItems;
        }

        private static void RemoveValues(List<EnumerationMember> allRowPositions, List<BarShape> removeItems)
        {
            // Backward iteration so removals don't skip the element that slides into the freed
            // index; members that don't parse as BarShape survive.
            for (int i = allRowPositions.Count - 1; i >= 0; i--)
            {
                if (Enum.TryParse(allRowPositions[i].Value.ToString(), out BarShape Item))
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
            // Write-back is not supported, so the binding must be one-way.
            throw new NotSupportedException("Not implemented");
        }

        /// <summary>
        /// Enables inline use in XAML without a resource entry.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
