// Stand-in for Revit's API: hiding and isolating elements in a view, for good or in the view's temporary mode. The
// stand-in checks the elements and keeps nothing (nothing reads what a view hides).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class View
    {
        /// <summary>Hides the elements in this view (a change to the model, so it needs a transaction).</summary>
        public void HideElements(ICollection<ElementId> elementIdSet)
        {
            CheckHideable(elementIdSet);
            Document?.EnsureModifiable();
        }

        /// <summary>Hides the elements in the view's temporary hide/isolate mode.</summary>
        public void HideElementsTemporary(ICollection<ElementId> elementIdSet)
        {
            CheckHideable(elementIdSet);
        }

        /// <summary>Shows only these elements in the view's temporary hide/isolate mode.</summary>
        public void IsolateElementsTemporary(ICollection<ElementId> elementIdSet)
        {
            CheckHideable(elementIdSet);
        }

        private void CheckHideable(ICollection<ElementId> elementIdSet)
        {
            if (elementIdSet == null || elementIdSet.Count == 0)
                throw new ArgumentException("The set of elements is empty.", nameof(elementIdSet));
            var elements = elementIdSet.Select(id => Document?.GetElement(id)).ToList();
            if (elements.Any(e => e == null || !e.CanBeHidden(this)))
                throw new ArgumentException("Some of the elements cannot be hidden in this view.", nameof(elementIdSet));
        }
    }

    public partial class Element
    {
        /// <summary>Model elements of a category can be hidden in a view; views, types and elements of another view cannot.</summary>
        public bool CanBeHidden(View view) =>
            view != null && Document == view.Document && !(this is View) && !(this is ElementType) && Category != null
            && (!ViewSpecific || OwnerViewId == view.Id);
    }
}
