using System.Collections.Generic;
using System.Linq;
using Ac.Mui;

using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

using SolleRen.ElementUtils;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.SelectionFilters
{
    /// <summary>
    /// Lets the user pick only walls and parts, and returns each part only when its host wall is
    /// not also selected.
    /// </summary>
    public class WallOrPartSelectionFilter : ISelectionFilter
    {
        public Document Doc { get; set; }

        /// <summary>
        /// Constructor with Revit Document as parameter
        /// </summary>
        /// <param name="document">
        /// <see cref="Document"/>
        /// Revit document
        /// </param>
        public WallOrPartSelectionFilter(Document document)
        {
            this.Doc = document;
        }

        /// <summary>
        /// Specifies what elements are selectable
        /// </summary>
        /// <param name="element">
        /// <see cref="Element"/>
        /// Element to check for filter
        /// </param>
        /// <returns>
        /// <see langword="true"/>
        /// Element is selectable
        /// <see langword="false"/>
        /// Element is not selectable
        /// </returns>
        public bool AllowElement(Element element)
        {
            // Parts are allowed from any category, so a part need not come from a wall.
            return CategoryUtils.IsElementOfCategory(element, BuiltInCategory.OST_Walls) || CategoryUtils.IsElementOfCategory(element, BuiltInCategory.OST_Parts);
        }

        /// <summary>
        /// Returning false means only whole elements can be picked, never subelement references.
        /// </summary>
        public bool AllowReference(Reference refer, XYZ point)
        {
            return false;
        }

        /// <summary>
        /// User selection of a Wall or Part
        /// </summary>
        /// <returns>
        /// <see cref="Element"/>
        /// Selected Wall or Part
        /// </returns>
        public static Element SelectWallOrPart(UIApplication uiApp)
        {
            Reference selectedElementRef;
            ISelectionFilter selectionFilter = new WallOrPartSelectionFilter(uiApp.ActiveUIDocument.Document);

            try
            {
                selectedElementRef = uiApp.ActiveUIDocument.Selection.PickObject(ObjectType.Element, selectionFilter, "Select Wall or Part");
            }
            catch (OperationCanceledException ex)
            {
                return null;
            }
            return uiApp.ActiveUIDocument.Document.GetElement(selectedElementRef);
        }

        /// <summary>
        /// User "multi-selection" of a Walls and a Parts
        /// </summary>
        /// <returns>
        /// <see cref="List{Element}"/>
        /// Selected list of Walls and Parts
        /// </returns>
        public static List<Element> SelectElements(UIApplication uiApp)
        {
            List<Reference> selectedElementsRefs = new List<Reference>();
            ISelectionFilter selectionFilter = new WallOrPartSelectionFilter(uiApp.ActiveUIDocument.Document);

            try
            {
                selectedElementsRefs = uiApp.ActiveUIDocument.Selection.PickObjects(ObjectType.Element, selectionFilter, Localization.GetString("labelSelectWallOrPart", "Select Wall or Part")).ToList();
            }
            catch (OperationCanceledException ex)
            {
                // On cancel this returns null, not an empty list.
                return null;
            }

            // First add all Walls
            List<Element> selectedElements = new List<Element>();
            // Walls must be added before parts, because the part pass below checks against the
            // walls already in this list.
            foreach (Reference reference in selectedElementsRefs)
            {
                if (uiApp.ActiveUIDocument.Document.GetElement(reference) is Wall)
                {
                    selectedElements.Add(uiApp.ActiveUIDocument.Document.GetElement(reference));
                }
            }
            // Add all Parts which are in selection but its host Wall is not
            foreach (Reference selectedElementRef in selectedElementsRefs)
            {
                // A part whose host wall is also selected is dropped, so the same wall is not
                // handled twice. GetParentHostObject is called on every part, even one that is not
                // made from a wall.
                if (uiApp.ActiveUIDocument.Document.GetElement(selectedElementRef) is Part 
                    && !selectedElements.Exists(x => x.Id == uiApp.ActiveUIDocument.Document.GetElement(selectedElementRef).GetParentHostObject().Id))
                {
                    selectedElements.Add(uiApp.ActiveUIDocument.Document.GetElement(selectedElementRef));
                }
            }

            return selectedElements;
        }

        /// <summary>
        /// Gets preselected Walls and Parts
        /// </summary>
        /// <returns>
        /// <see cref="List{Element}"/>
        /// Preselected list of Walls and Parts
        /// </returns>
        public static List<Element> GetPreselectedElements(UIApplication uiApp)
        {
            List<ElementId> selectedElementsIds = uiApp.ActiveUIDocument.Selection.GetElementIds().ToList();
            // As with picking, walls go in first so that the part query can test against them.
            List<Element> selectedElements = selectedElementsIds
                                                .Where(elemId => uiApp.ActiveUIDocument.Document.GetElement(elemId) is Wall)
                                                .Select(elemId => uiApp.ActiveUIDocument.Document.GetElement(elemId))
                                                .ToList();
            // Exists here reads the wall list built above, so the part check has to stay after the
            // wall query.
            selectedElements.AddRange(selectedElementsIds
                                                .Where(elemId => uiApp.ActiveUIDocument.Document.GetElement(elemId) is Part && !selectedElements.Exists(x => x.Id == uiApp.ActiveUIDocument.Document.GetElement(elemId).GetParentHostObject().Id))
                                                .Select(elemId => uiApp.ActiveUIDocument.Document.GetElement(elemId))
                                                .ToList());
            return selectedElements;
        }
    }
}
