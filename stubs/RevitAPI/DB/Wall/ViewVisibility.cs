// Stand-in for Revit's API: hiding and isolating elements in a view, for good or in the view's temporary mode.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class View
    {
        private HashSet<ElementId> _hiddenElementIds = new HashSet<ElementId>();
        private HashSet<ElementId> _temporaryHiddenElementIds = new HashSet<ElementId>();
        /// <summary>The elements isolated in the temporary mode; empty when nothing is isolated.</summary>
        private HashSet<ElementId> _temporaryIsolatedElementIds = new HashSet<ElementId>();

        /// <summary>Hides the elements in this view (a change to the model, so it needs a transaction).</summary>
        public void HideElements(ICollection<ElementId> elementIdSet)
        {
            var elements = CheckHideable(elementIdSet);
            Document?.EnsureModifiable();
            foreach (var element in elements) _hiddenElementIds.Add(element.Id);
        }

        /// <summary>Hides the elements in the view's temporary hide/isolate mode.</summary>
        public void HideElementsTemporary(ICollection<ElementId> elementIdSet)
        {
            foreach (var element in CheckHideable(elementIdSet)) _temporaryHiddenElementIds.Add(element.Id);
        }

        /// <summary>Shows only these elements in the view's temporary hide/isolate mode.</summary>
        public void IsolateElementsTemporary(ICollection<ElementId> elementIdSet)
        {
            var elements = CheckHideable(elementIdSet);
            _temporaryIsolatedElementIds = new HashSet<ElementId>(elements.Select(e => e.Id));
        }

        /// <summary>
        /// Stand-in: whether the element is hidden in this view, for good or for now, or left out by an isolation
        /// (what a collector of the view's elements leaves out).
        /// </summary>
        internal bool IsElementHidden(ElementId elementId) =>
            _hiddenElementIds.Contains(elementId)
            || _temporaryHiddenElementIds.Contains(elementId)
            || (_temporaryIsolatedElementIds.Count != 0 && !_temporaryIsolatedElementIds.Contains(elementId));

        private List<Element> CheckHideable(ICollection<ElementId> elementIdSet)
        {
            if (elementIdSet == null || elementIdSet.Count == 0)
                throw new ArgumentException("The set of elements is empty.", nameof(elementIdSet));
            var elements = elementIdSet.Select(id => Document?.GetElement(id)).ToList();
            if (elements.Any(e => e == null || !e.CanBeHidden(this)))
                throw new ArgumentException("Some of the elements cannot be hidden in this view.", nameof(elementIdSet));
            return elements;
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
