/*
 * Extends the mark parameters with framing and framing-layer text. Apply first writes these to the
 * element's "Framing" and "Framing Layer" parameters, then runs the base mark application.
 */
using SolleRen.Revit.FramingExtensions4D.Classes.Utils;
using Autodesk.Revit.DB;

namespace SolleRen.Revit.FramingExtensions4D.Classes.Mark
{
    public class MarkParametersWithFramingLayer : MarkParameters
    {
        public string Framing { get; set; }
        public string FramingLayer { get; set; } = "";

        public MarkParametersWithFramingLayer() : base()
        {
        }

        public void Apply(Autodesk.Revit.DB.Element element, bool applyFmWoodGrade = false)
        {
            FramingParameterUtils.SetParameterValue(element, "Framing", Framing);
            FramingParameterUtils.SetParameterValue(element, "Framing Layer", FramingLayer);
            base.Apply(element, applyFmWoodGrade);
        }
    }
}
