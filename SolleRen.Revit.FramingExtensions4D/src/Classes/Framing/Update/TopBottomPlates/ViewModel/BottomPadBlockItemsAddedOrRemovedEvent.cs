/*
 * Prism pub-sub event type whose payload is a CustomConnectionBase, delivered to subscribers on
 * Publish.
 */
using SolleRen.Revit.FramingExtensions4D.Classes.Joins.CustomFramingJoins.Model;

namespace SolleRen.Revit.FramingExtensions4D.Classes.Framing.Update.TopBottomPlates.ViewModel
{
    public class BottomPadBlockItemsAddedOrRemovedEvent : Prism.Events.PubSubEvent<CustomConnectionBase>
    { }
}
