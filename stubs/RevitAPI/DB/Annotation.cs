// Stand-in for Revit's API: annotation elements (dimensions, tags) and arrays of references, as named by the add-in.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public partial class Dimension : Element
    {
        internal Dimension(View view, ReferenceArray references)
        {
            OwnerViewId = view.Id;
            References = references;
        }

        public ReferenceArray References { get; }

        public View View => Document?.GetElement(OwnerViewId) as View;
    }

    public partial class IndependentTag : Element
    {
        internal IndependentTag(View view)
        {
            OwnerViewId = view.Id;
        }
    }

    public partial class ReferenceArray : APIObject, IEnumerable
    {
        private readonly List<Reference> _items = new List<Reference>();

        public ReferenceArray() { }

        public int Size => _items.Count;
        public bool IsEmpty => _items.Count == 0;
        public Reference get_Item(int index) => _items[index];
        public void set_Item(int index, Reference item) => _items[index] = item;
        public void Append(Reference item) => _items.Add(item);
        public void Insert(Reference item, int index) => _items.Insert(index, item);
        public void Clear() => _items.Clear();
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }
}
