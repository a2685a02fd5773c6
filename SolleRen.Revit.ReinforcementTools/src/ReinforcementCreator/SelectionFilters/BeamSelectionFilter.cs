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
    /// Custom Revit ISelectionFilter class allowing only Beams (Framing or Structural if needed, as long as it's a Family), selectable by the user.
    /// </summary>
    public class BeamSelectionFilter : ISelectionFilter
    {
        public Document Doc { get; set; }

        /// <summary>
        /// Constructor with Revit Document as parameter
        /// </summary>
        /// <param name="document">
        /// <see cref="Document"/>
        /// Revit document
        /// </param>
        public BeamSelectionFilter(Document document)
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
            // and only framing elements reach them.
            if (CategoryUtils.IsElementOfCategory(element, BuiltInCategory.OST_StructuralFraming))
            {
                // Only concrete or precast families pass, so steel, wood and other framing stays
                // unpickable.
                if ((element as FamilyInstance).Symbol.Family.StructuralMaterialType == Autodesk.Revit.DB.Structure.StructuralMaterialType.Concrete || (element as FamilyInstance).Symbol.Family.StructuralMaterialType == Autodesk.Revit.DB.Structure.StructuralMaterialType.PrecastConcrete)
                {
                    // Framing placed as non-structural is refused even when its material is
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
        /// User selection of a Beam
        /// </summary>
        /// <returns>
        /// <see cref="Element"/>
        /// Selected Beam
       /// </returns>
        public static Element SelectElement(UIApplication uiApp)
        {
            Reference selectedElementRef;
            // A new filter is built per call, so the Doc it holds is always the active document at
            // call time.
            ISelectionFilter selectionFilter = new BeamSelectionFilter(uiApp.ActiveUIDocument.Document);

            try
            {
                // This call does not use Localization, so this prompt stays in English while the
                // multi-select prompt is translated.
                selectedElementRef = uiApp.ActiveUIDocument.Selection.PickObject(ObjectType.Element, selectionFilter, "Select a Beam");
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
        /// User "multi-selection" of a Beams
        /// </summary>
        /// <returns>
        /// <see cref="List{Element}"/>
        /// Selected list of Beams
        /// </returns>
        public static List<Element> SelectElements(UIApplication uiApp)
        {
            List<Reference> selectedElementsRefs;
            ISelectionFilter selectionFilter = new BeamSelectionFilter(uiApp.ActiveUIDocument.Document);

            try
            {
                selectedElementsRefs = uiApp.ActiveUIDocument.Selection.PickObjects(ObjectType.Element, selectionFilter, Localization.GetString("labelSelectBeams", "Select Beams")).ToList();
            }
            catch (OperationCanceledException ex)
            {
                // On cancel this returns null, not an empty list, so callers can tell a cancel
                // apart from an empty pick.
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
        /// Gets preselected Beams
        /// </summary>
        /// <returns>
        /// <see cref="List{Element}"/>
        /// Preselected list of Beams
        /// </returns>
        public static List<Element> GetPreselectedElements(UIApplication uiApp)
        {
            ISelectionFilter selectionFilter = new BeamSelectionFilter(uiApp.ActiveUIDocument.Document);
            // Preselection skips the pick filter, so each element is checked here against the same
            // rules AllowElement uses for picking.
            List<Element> selectedBeamColumns = uiApp.ActiveUIDocument.Selection.GetElementIds()
                                                .ToList()
                                                .Where(elemId => uiApp.ActiveUIDocument.Document.GetElement(elemId) is FamilyInstance)
                                                .Select(elemId => uiApp.ActiveUIDocument.Document.GetElement(elemId))
                                                .ToList()
                                                .Where(element => selectionFilter.AllowElement(element))
                                                .ToList();

            return selectedBeamColumns;
        }
    }
}
