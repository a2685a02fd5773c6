// Stand-in for Revit's API: FilteredElementCollector and the element filters it applies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public abstract partial class ElementFilter : APIObject
    {
        protected ElementFilter(bool inverted = false) { Inverted = inverted; }

        public bool Inverted { get; }

        public bool PassesFilter(Element element) => element != null && Matches(element) != Inverted;

        public bool PassesFilter(Document document, ElementId elementId) => PassesFilter(document.GetElement(elementId));

        internal abstract bool Matches(Element element);
    }

    public partial class ElementCategoryFilter : ElementFilter
    {
        private readonly ElementId _categoryId;

        public ElementCategoryFilter(BuiltInCategory category) : this(new ElementId(category), false) { }
        public ElementCategoryFilter(BuiltInCategory category, bool inverted) : this(new ElementId(category), inverted) { }
        public ElementCategoryFilter(ElementId categoryId) : this(categoryId, false) { }
        public ElementCategoryFilter(ElementId categoryId, bool inverted) : base(inverted)
        {
            _categoryId = categoryId ?? throw new ArgumentNullException(nameof(categoryId));
        }

        public ElementId CategoryId => _categoryId;

        internal override bool Matches(Element element) => element.Category?.Id == _categoryId;
    }

    public partial class ElementMulticategoryFilter : ElementFilter
    {
        private readonly HashSet<ElementId> _categoryIds;

        public ElementMulticategoryFilter(ICollection<BuiltInCategory> categories) : this(categories, false) { }
        public ElementMulticategoryFilter(ICollection<BuiltInCategory> categories, bool inverted)
            : this(categories.Select(c => new ElementId(c)).ToList(), inverted) { }
        public ElementMulticategoryFilter(ICollection<ElementId> categoryIds) : this(categoryIds, false) { }
        public ElementMulticategoryFilter(ICollection<ElementId> categoryIds, bool inverted) : base(inverted)
        {
            _categoryIds = new HashSet<ElementId>(categoryIds);
        }

        internal override bool Matches(Element element) => element.Category != null && _categoryIds.Contains(element.Category.Id);
    }

    /// <summary>Passes the elements of the class or of a class derived from it.</summary>
    public partial class ElementClassFilter : ElementFilter
    {
        public ElementClassFilter(Type type) : this(type, false) { }
        public ElementClassFilter(Type type, bool inverted) : base(inverted)
        {
            ElementClass = type ?? throw new ArgumentNullException(nameof(type));
        }

        public Type ElementClass { get; }

        internal override bool Matches(Element element) => ElementClass.IsInstanceOfType(element);
    }

    public partial class ElementIsElementTypeFilter : ElementFilter
    {
        public ElementIsElementTypeFilter() : base(false) { }
        public ElementIsElementTypeFilter(bool inverted) : base(inverted) { }

        internal override bool Matches(Element element) => element is ElementType;
    }

    public partial class LogicalOrFilter : ElementFilter
    {
        private readonly List<ElementFilter> _filters;

        public LogicalOrFilter(ElementFilter filter1, ElementFilter filter2) : this(new List<ElementFilter> { filter1, filter2 }) { }
        public LogicalOrFilter(IList<ElementFilter> filters) : base(false) { _filters = filters.ToList(); }

        internal override bool Matches(Element element) => _filters.Any(f => f.PassesFilter(element));
    }

    public partial class LogicalAndFilter : ElementFilter
    {
        private readonly List<ElementFilter> _filters;

        public LogicalAndFilter(ElementFilter filter1, ElementFilter filter2) : this(new List<ElementFilter> { filter1, filter2 }) { }
        public LogicalAndFilter(IList<ElementFilter> filters) : base(false) { _filters = filters.ToList(); }

        internal override bool Matches(Element element) => _filters.All(f => f.PassesFilter(element));
    }

    /// <summary>
    /// Collects the elements of a document (or those shown in one view: the elements that are not types and that are not
    /// specific to another view), narrowed by the filters applied to it. Filters are applied when the collector is read.
    /// </summary>
    public partial class FilteredElementCollector : IEnumerable<Element>, IDisposable
    {
        private readonly Document _document;
        private readonly ElementId _viewId;
        private readonly List<ElementFilter> _filters = new List<ElementFilter>();

        public FilteredElementCollector(Document document)
        {
            _document = document ?? throw new ArgumentNullException(nameof(document));
        }

        public FilteredElementCollector(Document document, ElementId viewId)
        {
            _document = document ?? throw new ArgumentNullException(nameof(document));
            if (viewId == null) throw new ArgumentNullException(nameof(viewId));
            if (!(document.GetElement(viewId) is View)) throw new ArgumentException("The id is not the id of a view.", nameof(viewId));
            _viewId = viewId;
        }

        public FilteredElementCollector(Document document, ICollection<ElementId> elementIds)
        {
            _document = document ?? throw new ArgumentNullException(nameof(document));
            var ids = new HashSet<ElementId>(elementIds ?? throw new ArgumentNullException(nameof(elementIds)));
            _filters.Add(new IdSetFilter(ids));
        }

        public FilteredElementCollector WherePasses(ElementFilter filter)
        {
            _filters.Add(filter ?? throw new ArgumentNullException(nameof(filter)));
            return this;
        }

        public FilteredElementCollector OfClass(Type type) => WherePasses(new ElementClassFilter(type));

        public FilteredElementCollector OfCategory(BuiltInCategory category) => WherePasses(new ElementCategoryFilter(category));

        public FilteredElementCollector OfCategoryId(ElementId categoryId) => WherePasses(new ElementCategoryFilter(categoryId));

        public FilteredElementCollector WhereElementIsElementType() => WherePasses(new ElementIsElementTypeFilter());

        public FilteredElementCollector WhereElementIsNotElementType() => WherePasses(new ElementIsElementTypeFilter(true));

        public IList<Element> ToElements() => Collect().ToList();

        public IEnumerator<Element> GetEnumerator() => Collect().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Dispose() { }

        /// <summary>As in Revit, a collector must have a filter applied before elements are taken from it.</summary>
        private IEnumerable<Element> Collect()
        {
            if (!_filters.Any(f => !(f is IdSetFilter)))
                throw new InvalidOperationException(
                    "The collector does not have a filter applied. Extraction or iteration of elements is not permitted without a filter.");
            var elements = _document.Elements.ToList();
            if (_viewId != null)
            {
                elements = elements.Where(e => !(e is ElementType) && !(e is View)
                                               && (e.OwnerViewId == ElementId.InvalidElementId || e.OwnerViewId == _viewId)).ToList();
            }
            return elements.Where(e => _filters.All(f => f.PassesFilter(e)));
        }

        private sealed class IdSetFilter : ElementFilter
        {
            private readonly HashSet<ElementId> _ids;

            public IdSetFilter(HashSet<ElementId> ids) { _ids = ids; }

            internal override bool Matches(Element element) => _ids.Contains(element.Id);
        }
    }
}
