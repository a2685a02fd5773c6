/*
 * Distinct Prism event type, so its subscribers are kept separate from other CustomConnectionBase
 * events.
 */
namespace SolleRen.Revit.FramingExtensions4D.Classes.Framing.Update.TopBottomPlates.ViewModel
{
    public class TopCoverBlockItemsAddedOrRemovedEvent : Prism.Events.PubSubEvent<SolleRen.Revit.FramingExtensions4D.Classes.Joins.CustomFramingJoins.Model.CustomConnectionBase>
    { }
}
