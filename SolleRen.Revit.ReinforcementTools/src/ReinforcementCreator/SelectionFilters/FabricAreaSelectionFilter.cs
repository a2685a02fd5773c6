using System.Collections.Generic;
using System.Linq;
using Ac.Mui;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

using SolleRen.ElementUtils;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.SelectionFilters
{
    /// <summary>
    /// Custom Revit ISelectionFilter class allowing only FabricAreas, selectable by the user.
    /// </summary>
    public class FabricAreaSelectionFilter : ISelectionFilter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public FabricAreaSelectionFilter()
        {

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
            // Fabric areas are matched by category alone, with no material or structural test like
            // the one for beams and columns.
            return CategoryUtils.IsElementOfCategory(element, BuiltInCategory.OST_FabricAreas);
        }

        /// <summary>
        /// Returning false means only whole elements can be picked, never subelement references.
        /// </summary>
        public bool AllowReference(Reference refer, XYZ point)
        {
            return false;
        }

        /// <summary>
        /// User selection of a FabricArea
        /// </summary>
        /// <returns>
        /// <see cref="FabricArea"/>
        /// Selected FabricArea
        /// </returns>
        public static FabricArea SelectFabricArea(UIApplication uiApp)
        {
            Reference selectedElementRef;
            ISelectionFilter selectionFilter = new FabricAreaSelectionFilter();

            try
            {
                selectedElementRef = uiApp.ActiveUIDocument.Selection.PickObject(ObjectType.Element, selectionFilter, "Select Fabric Area");
            }
            catch (OperationCanceledException ex)
            {
                // Cancelling with Escape gives null, the same value as a pick that is not a
                // FabricArea after the cast below.
                return null;
            }

            // The "as" cast yields null instead of throwing if the picked element is not a
            // FabricArea.
            return uiApp.ActiveUIDocument.Document.GetElement(selectedElementRef) as FabricArea;
        }

        /// <summary>
        /// User "multi-selection" of FabricAreas
        /// </summary>
        /// <returns>
        /// <see cref="List{Element}"/>
        /// Selected list of FabricAreas
        /// </returns>
        public static List<FabricArea> SelectFabricAreas(UIApplication uiApp)
        {
            List<Reference> selectedElementsRefs;
            ISelectionFilter selectionFilter = new FabricAreaSelectionFilter();

            try
            {
                selectedElementsRefs = uiApp.ActiveUIDocument.Selection.PickObjects(ObjectType.Element, selectionFilter, Localization.GetString("labelSelectFabricAreas", "Select Fabric Areas")).ToList();
            }
            catch (OperationCanceledException ex)
            {
                // On cancel this returns null, not an empty list.
                return null;
            }

            List<FabricArea> selectedElements = new List<FabricArea>();
            foreach (Reference reference in selectedElementsRefs)
            {
                // Elements in the fabric area category that are not FabricArea objects are left
                // out of the result.
                if (uiApp.ActiveUIDocument.Document.GetElement(reference) is FabricArea)
                {
                    selectedElements.Add(uiApp.ActiveUIDocument.Document.GetElement(reference) as FabricArea);
                }
            }
            return selectedElements;
        }

        /// <summary>
        /// Gets preselected FabricAreas
        /// </summary>
        /// <returns>
        /// <see cref="List{FabricArea}"/>
        /// Preselected list of FabricAreas
        /// </returns>
        public static List<FabricArea> GetPreselectedFabricAreas(UIApplication uiApp)
        {
            // Preselection is filtered by type, not by category, so this can differ a little from
            // what the pick filter allows.
            List<FabricArea> selectedFabricAreas = uiApp.ActiveUIDocument.Selection.GetElementIds()
                                                .ToList()
                                                .Where(elemId => uiApp.ActiveUIDocument.Document.GetElement(elemId) is FabricArea)
                                                .Select(elemId => uiApp.ActiveUIDocument.Document.GetElement(elemId) as FabricArea)
                                                .ToList();

            return selectedFabricAreas;
        }
    }
}
