using SolleRen.CommonControls.UI.TreeConfiguration.Classes;
using SolleRen.Wpf.Extensions.EventsHandlers.WeakAction;

namespace SolleRen.Revit.FramingExtensions4D.Forms.SmartDetails.VM.Tabs
{
    /// <summary>
    /// Base of the SmartDetails tabs that can be added and removed: a click adds or removes the tab
    /// only while the owner's can-check allows it.
    /// </summary>
    public class MouseMoveChangeImageTabBase : TreeViewTabProviderWithAddRemove
    {
        public MouseMoveChangeImageTabBase(
            WeakAction<TreeViewTabProviderWithAddRemove> addTabAction,
            WeakAction<TreeViewTabProviderWithAddRemove> removeTabAction,
            WeakFunc<bool> canAddTab,
            WeakFunc<bool> canRemoveTab)
            : base(Guarded(addTabAction, canAddTab), Guarded(removeTabAction, canRemoveTab))
        {
        }

        /// <summary>
        /// The action run only when the check (if any) says yes; null stays null, so the base
        /// keeps its command disabled.
        /// </summary>
        private static WeakAction<TreeViewTabProviderWithAddRemove> Guarded(WeakAction<TreeViewTabProviderWithAddRemove> action, WeakFunc<bool> canExecute)
        {
            if (action == null)
            {
                return null;
            }

            return new WeakAction<TreeViewTabProviderWithAddRemove>(tab =>
            {
                if (canExecute == null || canExecute.Execute())
                {
                    action.Execute(tab);
                }
            }, true);
        }
    }
}
