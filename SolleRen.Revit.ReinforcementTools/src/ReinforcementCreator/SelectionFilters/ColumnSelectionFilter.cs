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
    /// Custom Revit ISelectionFilter class allowing only Columns (Framing or Structural if needed, as long as it's a Family), selectable by the user.
    /// </summary>
    public class ColumnSelectionFilter : ISelectionFilter
    {
        public Document Doc { get; set; }

        /// <summary>
        /// Constructor with Revit Document as parameter
        /// </summary>
        /// <param name="document">
        /// <see cref="Document"/>
        /// Revit document
        /// </param>
        public ColumnSelectionFilter(Document document)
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
            // The category test must come first, because the casts below assume a FamilyInstance
            // and only column elements reach them.
            if (CategoryUtils.IsElementOfCategory(element, BuiltInCategory.OST_StructuralColumns))
            {
                // Only concrete or precast families pass, so steel and other column materials stay
                // unpickable.
                if ((element as FamilyInstance).Symbol.Family.StructuralMaterialType == Autodesk.Revit.DB.Structure.StructuralMaterialType.Concrete || (element as FamilyInstance).Symbol.Family.StructuralMaterialType == Autodesk.Revit.DB.Structure.StructuralMaterialType.PrecastConcrete)
                {
                    // A column placed as non-structural is refused even when its material is
                    // concrete.
                    if ((element as FamilyInstance).StructuralType != Autodesk.Revit.DB.Structure.StructuralType.NonStructural)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returning false means only whole elements can be picked, never faces, edges or other
        /// subelement references.
        /// </summary>
        public bool AllowReference(Reference refer, XYZ point)
        {
            return false;
        }

        /// <summary>
        /// User selection of a Column
        /// </summary>
        /// <returns>
        /// <see cref="Element"/>
        /// Selected Column
        /// </returns>
        public static Element SelectElement(UIApplication uiApp)
        {
            Reference selectedElementRef;
            ISelectionFilter selectionFilter = new ColumnSelectionFilter(uiApp.ActiveUIDocument.Document);

            try
            {
                // This prompt is not localized, unlike the prompt for picking several columns.
                selectedElementRef = uiApp.ActiveUIDocument.Selection.PickObject(ObjectType.Element, selectionFilter, "Select a Column");
            }
            catch (OperationCanceledException ex)
            {
                // Cancelling with Escape raises OperationCanceledException, and callers must treat
                // null as "user cancelled".
                return null;
            }
            return uiApp.ActiveUIDocument.Document.GetElement(selectedElementRef);
        }

        /// <summary>
        /// User "multi-selection" of a Columns
        /// </summary>
        /// <returns>
        /// <see cref="List{Element}"/>
        /// Selected list of Columns
        /// </returns>
        public static List<Element> SelectElements(UIApplication uiApp)
        {
            List<Reference> selectedElementsRefs;
            ISelectionFilter selectionFilter = new ColumnSelectionFilter(uiApp.ActiveUIDocument.Document);

            try
            {
                selectedElementsRefs = uiApp.ActiveUIDocument.Selection.PickObjects(ObjectType.Element, selectionFilter, Localization.GetString("labelSelectColumns", "Select Columns")).ToList();
            }
            catch (OperationCanceledException ex)
            {
                // On cancel this returns null, not an empty list, so callers must test for both.
                return null;
            }

            List<Element> selectedElements = new List<Element>();
            foreach (Reference reference in selectedElementsRefs)
            {
                // This repeats the type check after the filter, so any reference that resolves to
                // a non-FamilyInstance is dropped quietly.
                if (uiApp.ActiveUIDocument.Document.GetElement(reference) is FamilyInstance)
                {
                    selectedElements.Add(uiApp.ActiveUIDocument.Document.GetElement(reference));
                }
            }
            return selectedElements;
        }

        /// <summary>
        /// Gets preselected Columns
        /// </summary>
        /// <returns>
        /// <see cref="List{Element}"/>
        /// Preselected list of Columns
        /// </returns>
        public static List<Element> GetPreselectedElements(UIApplication uiApp)
        {
            ISelectionFilter selectionFilter = new ColumnSelectionFilter(uiApp.ActiveUIDocument.Document);
            // Preselection skips the pick filter, so each element is checked here against the same
            // rules AllowElement uses for picking.
            List<Element> selectedColumns = uiApp.ActiveUIDocument.Selection.GetElementIds()
                                                .ToList()
                                                .Where(elemId => uiApp.ActiveUIDocument.Document.GetElement(elemId) is FamilyInstance)
                                                .Select(elemId => uiApp.ActiveUIDocument.Document.GetElement(elemId))
                                                .ToList()
                                                .Where(element => selectionFilter.AllowElement(element))
                                                .ToList();

            return selectedColumns;
        }
    }
}
