using System.Collections.Generic;

namespace SolleRen.WorkshopDrawings.TextNote.TextNoteFormula
{
    /// <summary>
    /// The text of a note built from the items chosen among the available ones.
    /// </summary>
    public class TextNoteFormula
    {
        public List<string> AvailableItems { get; set; } = new List<string>();
        public List<string> SelectedItems { get; set; } = new List<string>();

        /// <summary>
        /// Drops the selected items that are no longer available, keeping the order of the rest.
        /// </summary>
        public void SynchronizeSelectedWithAvailabale()
        {
            SelectedItems.RemoveAll(item => !AvailableItems.Contains(item));
        }
    }
}
