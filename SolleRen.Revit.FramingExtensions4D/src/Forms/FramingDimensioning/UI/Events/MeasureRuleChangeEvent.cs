/*
 * Defines a Prism pub-sub event whose payload is a MeasureRuleWrapper, passed from publishers to
 * subscribers through the event aggregator.
 */
using SolleRen.Revit.FramingExtensions4D.Forms.FramingDimensioning.UI.ModelWrappers;
using Prism.Events;

namespace SolleRen.Revit.FramingExtensions4D.Forms.FramingDimensioning.UI.Events
{
    public class MeasureRuleChangeEvent : PubSubEvent<MeasureRuleWrapper>
    {
    }
}
