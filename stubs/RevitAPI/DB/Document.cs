// Stand-in for Revit's API: the document, which keeps its elements in a table by id.
// A document is made by the stand-in's builder (StandIn.NewDocument in DB/StandInDocumentBuilder.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.DB
{
    public enum DisplayUnit
    {
        IMPERIAL = 1,
        METRIC = 2,
    }

    public partial class Document : IDisposable
    {
        private readonly SortedDictionary<long, Element> _elements = new SortedDictionary<long, Element>();
        private readonly Dictionary<BuiltInCategory, Category> _categories = new Dictionary<BuiltInCategory, Category>();
        private long _nextId = 1000;
        private int _setupDepth;

        internal Document(Application application, string title)
        {
            Application = application;
            Title = title ?? string.Empty;
        }

        public Application Application { get; }
        public string Title { get; internal set; }
        public bool IsReadOnly => false;
        public bool IsModified { get; internal set; }
        public bool IsValidObject => true;

        /// <summary>The unit system the document displays (metric unless the builder says otherwise).</summary>
        public DisplayUnit DisplayUnitSystem { get; internal set; } = DisplayUnit.METRIC;

        /// <summary>True while a transaction is open (or while the stand-in's builder fills the document).</summary>
        public bool IsModifiable => OpenTransaction != null || _setupDepth > 0;

        internal ElementId ActiveViewId { get; set; } = ElementId.InvalidElementId;

        /// <summary>The view that is active in the user interface.</summary>
        public View ActiveView => GetElement(ActiveViewId) as View;

        public Element GetElement(ElementId id)
        {
            if (id == null) throw new ArgumentNullException(nameof(id));
            return _elements.TryGetValue(id.Value, out var element) ? element : null;
        }

        public Element GetElement(string uniqueId)
        {
            if (uniqueId == null) throw new ArgumentNullException(nameof(uniqueId));
            return _elements.Values.FirstOrDefault(e => e.UniqueId == uniqueId);
        }

        /// <summary>Deletes the element and every element that depends on it; returns the ids of all deleted elements.</summary>
        public ICollection<ElementId> Delete(ElementId elementId)
        {
            if (elementId == null) throw new ArgumentNullException(nameof(elementId));
            return Delete(new List<ElementId> { elementId });
        }

        /// <summary>Deletes the elements and every element that depends on them; returns the ids of all deleted elements.</summary>
        public ICollection<ElementId> Delete(ICollection<ElementId> elementIds)
        {
            if (elementIds == null) throw new ArgumentNullException(nameof(elementIds));
            EnsureModifiable();
            foreach (var id in elementIds)
            {
                if (id == null || !_elements.ContainsKey(id.Value))
                    throw new ArgumentException("The element " + id + " does not exist in the document.", nameof(elementIds));
            }
            var deleted = CollectDeletionSet(elementIds);
            foreach (var id in deleted)
            {
                var element = _elements[id.Value];
                _elements.Remove(id.Value);
                element.Document = null;
            }
            IsModified = true;
            return deleted;
        }

        /// <summary>Brings the model up to date. The stand-in computes everything on demand, so nothing is left to do.</summary>
        public void Regenerate()
        {
            if (!IsModifiable)
                throw new Autodesk.Revit.Exceptions.ModificationOutsideTransactionException("Regenerate needs an open transaction.");
        }

        public void Dispose() { }

        #region Stand-in internals

        /// <summary>Every element of the document, in id order.</summary>
        internal IEnumerable<Element> Elements => _elements.Values;

        /// <summary>Adds a new element to the document and gives it its id.</summary>
        internal T AddElement<T>(T element) where T : Element
        {
            if (element == null) throw new ArgumentNullException(nameof(element));
            if (element.Document != null) throw new ArgumentException("The element is already in a document.", nameof(element));
            EnsureModifiable();
            var id = new ElementId(_nextId++);
            element.Id = id;
            element.Document = this;
            _elements.Add(id.Value, element);
            IsModified = true;
            return element;
        }

        /// <summary>Throws unless the document may be changed now (an open transaction, or the builder at work).</summary>
        internal void EnsureModifiable()
        {
            if (!IsModifiable)
                throw new Autodesk.Revit.Exceptions.ModificationOutsideTransactionException(
                    "Attempt to modify the model outside of transaction.");
        }

        /// <summary>Runs the stand-in's builder code, which may change the document without a transaction.</summary>
        internal T Setup<T>(Func<T> build)
        {
            _setupDepth++;
            try { return build(); }
            finally { _setupDepth--; }
        }

        internal Category GetCategoryObject(BuiltInCategory category)
        {
            if (!_categories.TryGetValue(category, out var result))
            {
                result = new Category(this, category);
                _categories.Add(category, result);
            }
            return result;
        }

        /// <summary>The ids, together with those of every element that (directly or not) cannot exist without them.</summary>
        internal ICollection<ElementId> CollectDeletionSet(IEnumerable<ElementId> ids)
        {
            var set = new HashSet<ElementId>(ids.Where(id => id != null && _elements.ContainsKey(id.Value)));
            var changed = true;
            while (changed)
            {
                changed = false;
                foreach (var element in _elements.Values)
                {
                    if (set.Contains(element.Id)) continue;
                    if (element.GetOwnerIds().Any(set.Contains))
                    {
                        set.Add(element.Id);
                        changed = true;
                    }
                }
            }
            return set.OrderBy(id => id.Value).ToList();
        }

        #endregion
    }
}
