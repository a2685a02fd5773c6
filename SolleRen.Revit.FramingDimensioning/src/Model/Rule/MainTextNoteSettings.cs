/*
 * Holds a text note formula together with general text note settings, and calls
 * SynchronizeSelectedWithAvailabale on each formula assigned through Formula.
 */
using SolleRen.WorkshopDrawings.TextNote;
using SolleRen.WorkshopDrawings.TextNote.TextNoteFormula;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace SolleRen.Revit.FramingDimensioning.BusinessLogic.Model.Rule
{
    public  class MainTextNoteSettings
    {
        TextNoteFormula _formula;
        public TextNoteFormula Formula
        {
            get
            {
                return _formula;
            }
            set
            {
                _formula = value;
                // The null-conditional call lets a null formula be assigned without error, and the
                // call repeats on every assignment, even when the same instance is assigned again.
                _formula?.SynchronizeSelectedWithAvailabale();
            }
        }
        public TextNoteGeneralSettings TextNoteSettings { get; set; }
    }
}
