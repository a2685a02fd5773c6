namespace SolleRen.Revit.FramingExtensions4D.Forms.FramingDimensioning.UI.ModelWrappers
{
    /// <summary>
    /// The view side of one measure rule of framing dimensioning; MeasureRuleChangeEvent carries it
    /// to the subscribers when the rule changes.
    /// </summary>
    public class MeasureRuleWrapper
    {
    }
}
