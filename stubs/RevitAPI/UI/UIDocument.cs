// Stand-in for Revit's API: the user interface side of the application and of its documents.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.UI
{
    public partial class UIApplication
    {
        private readonly Application _application;

        public UIApplication(Application application)
        {
            _application = application ?? throw new ArgumentNullException(nameof(application));
        }

        public Application Application => _application;

        /// <summary>The document active in the user interface: the one opened last (null when none is open).</summary>
        public UIDocument ActiveUIDocument
        {
            get
            {
                var document = _application.OpenDocuments.LastOrDefault();
                return document == null ? null : new UIDocument(document);
            }
        }
    }

    public partial class UIDocument
    {
        public UIDocument(Document document)
        {
            Document = document ?? throw new ArgumentNullException(nameof(document));
        }

        public Document Document { get; }

        public UIApplication Application => new UIApplication(Document.Application);

        public Autodesk.Revit.UI.Selection.Selection Selection => new Autodesk.Revit.UI.Selection.Selection(Document);

        public View ActiveView
        {
            get => Document.ActiveView;
            set
            {
                if (value == null) throw new ArgumentNullException(nameof(value));
                if (value.Document != Document) throw new ArgumentException("The view is not a view of this document.", nameof(value));
                Document.ActiveViewId = value.Id;
            }
        }

        public void RefreshActiveView() { }

        public void ShowElements(ElementId elementId) => ShowElements(new List<ElementId> { elementId });

        public void ShowElements(ICollection<ElementId> elementIds)
        {
            if (elementIds == null) throw new ArgumentNullException(nameof(elementIds));
        }

        public void ShowElements(Element element) => ShowElements(element.Id);
    }
}
