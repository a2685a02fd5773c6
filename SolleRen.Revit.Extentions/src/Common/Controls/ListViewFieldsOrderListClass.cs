/*
 * Pairs a ListViewItem with its current position, its default position and a checked flag, so a
 * field list can be reordered and later restored by sorting on defaultIndex.
 */
using System.Windows.Forms;

namespace SolleRen.Revit.Extentions.Common.Controls
{
    public class ListViewFieldsOrderListClass
    {
        public ListViewItem clone;

        public int currentIndex;

        public int defaultIndex;

        public bool check;

        public ListViewFieldsOrderListClass(ListViewItem clone, int currentIndex, int defaultIndex, bool check)
        {
            this.clone = clone;
            this.currentIndex = currentIndex;
            this.defaultIndex = defaultIndex;
            this.check = check;
        }
    }
}
