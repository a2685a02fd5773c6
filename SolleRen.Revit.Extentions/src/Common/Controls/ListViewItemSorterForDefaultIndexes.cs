using System.Collections.Generic;

namespace SolleRen.Revit.Extentions.Common.Controls
{
    public class ListViewItemSorterForDefaultIndexes : IComparer<ListViewFieldsOrderListClass>
    {
        //
        // Summary:
        //     Compares two objects and returns a value indicating whether one is less than,
        //     equal to, or greater than the other.
        //
        // Parameters:
        //   index1:
        //     The first object to compare.
        //
        //   index2:
        //     The second object to compare.
        //
        // Returns:
        //     Value Condition Less than zero x is less than y. Zero x equals y. Greater than
        //     zero x is greater than y.
        public int Compare(ListViewFieldsOrderListClass index1, ListViewFieldsOrderListClass index2)
        {
            // Only defaultIndex is compared, so rows with equal values count as equal and
            // List.Sort may leave them in either order. A null argument throws
            // NullReferenceException.
            return index1.defaultIndex.CompareTo(index2.defaultIndex);
        }
    }
}
