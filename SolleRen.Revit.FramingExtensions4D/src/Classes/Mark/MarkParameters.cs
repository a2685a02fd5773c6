using SolleRen.Revit.FramingExtensions4D.Classes.Utils;

namespace SolleRen.Revit.FramingExtensions4D.Classes.Mark
{
    /// <summary>
    /// The mark values written to a framing element.
    /// </summary>
    public class MarkParameters
    {
        public string Mark { get; set; } = "";
        public string FmWoodGrade { get; set; } = "";

        public MarkParameters()
        {
        }

        /// <summary>
        /// Writes the mark, and the wood grade when asked, to the element's parameters of those
        /// names.
        /// </summary>
        public void Apply(Autodesk.Revit.DB.Element element, bool applyFmWoodGrade = false)
        {
            FramingParameterUtils.SetParameterValue(element, "Mark", Mark);
            if (applyFmWoodGrade)
            {
                FramingParameterUtils.SetParameterValue(element, "FM Wood Grade", FmWoodGrade);
            }
        }
    }
}
