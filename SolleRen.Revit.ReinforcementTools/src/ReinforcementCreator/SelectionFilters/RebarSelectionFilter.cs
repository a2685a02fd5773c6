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
    /// Custom Revit ISelectionFilter class allowing only Rebars or FabricAreas, selectable by the user.
    /// </summary>
    public class RebarSelectionFilter : ISelectionFilter
    {
        public Document Doc { get; set; }

        /// <summary>
        /// Constructor with Revit Document as parameter
        /// </summary>
        /// <param name="document">
        /// <see cref="Document"/>
        /// Revit document
        /// </param>
        public RebarSelectionFilter(Document document)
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
            // Both plain rebar and fabric areas are allowed, so every caller has to handle either
            // kind.
            return CategoryUtils.IsElementOfCategory(element, BuiltInCategory.OST_Rebar) || CategoryUtils.IsElementOfCategory(element, BuiltInCategory.OST_FabricAreas);
        }

        /// <summary>
        /// Returning false means only whole elements can be picked, never subelement references.
        /// </summary>
        public bool AllowReference(Reference refer, XYZ point)
        {
            return false;
        }

        /// <summary>
        /// User selection of either a Rebar or a FabricArea
        /// </summary>
        /// <returns>
        /// Selected Rebar or FabricArea
        /// </returns>
        public static (Rebar Rebar, FabricArea FabricArea) SelectRebar(UIApplication uiApp)
        {
            Reference selectedElementRef;
            ISelectionFilter selectionFilter = new RebarSelectionFilter(uiApp.ActiveUIDocument.Document);

            try
            {
                selectedElementRef = uiApp.ActiveUIDocument.Selection.PickObject(ObjectType.Element, selectionFilter, "Select Rebar");
            }
            catch (OperationCanceledException ex)
            {
                // On cancel both parts of the tuple are null, the same result as a pick that is
                // neither type.
                return (null, null);
            }
            // After a successful pick exactly one part of the tuple is set, unless the element is
            // some other type in the rebar category.
            Element ele = uiApp.ActiveUIDocument.Document.GetElement(selectedElementRef);
            Rebar rebar = null;
            FabricArea fabricArea = null;

            if (ele is Rebar)
            {
                rebar = ele as Rebar;
            }
            if (ele is FabricArea)
            {
                fabricArea = ele as FabricArea;
            }

            return (rebar, fabricArea);
        }

        /// <summary>
        /// User "multi-selection" of a Rebars and FabricAreas
        /// </summary>
        /// <returns>
        /// Selected list of Rebars and FabricAreas
        /// </returns>
        public static (List<Rebar>, List<FabricArea>) SelectRebars(UIApplication uiApp)
        {
            List<Reference> selectedElementsRefs;
            ISelectionFilter selectionFilter = new RebarSelectionFilter(uiApp.ActiveUIDocument.Document);

            try
            {
                selectedElementsRefs = uiApp.ActiveUIDocument.Selection.PickObjects(ObjectType.Element, selectionFilter, Localization.GetString("labelSelectRebar",  "Select Rebar")).ToList();
            }
            catch (OperationCanceledException ex)
            {
                // On cancel both lists are null, whereas a pick with nothing usable gives two
                // empty lists.
                return (null, null);
            }

            List<Rebar> selectedRebars = new List<Rebar>();
            List<FabricArea> selectedFabricAreas = new List<FabricArea>();
            foreach (Reference reference in selectedElementsRefs)
            {
                // Anything in the rebar category that is not a Rebar object, and not a FabricArea,
                // is dropped.
                if (uiApp.ActiveUIDocument.Document.GetElement(reference) is Rebar)
                {
                    selectedRebars.Add(uiApp.ActiveUIDocument.Document.GetElement(reference) as Rebar);
                }
                else if (uiApp.ActiveUIDocument.Document.GetElement(reference) is FabricArea)
                {
                    selectedFabricAreas.Add(uiApp.ActiveUIDocument.Document.GetElement(reference) as FabricArea);
                }
            }
            return (selectedRebars, selectedFabricAreas);
        }

        /// <summary>
        /// Gets preselected Rebars and FabricAreas
        /// </summary>
        /// <returns>
        /// Preselected list of Rebars and FabricAreas
        /// </returns>
        public static (List<Rebar> selectedRebars, List<FabricArea> selectedFabricAreas) GetPreselectedRebars(UIApplication uiApp)
        {
            // The ids are copied into a list once, so both queries below read the same snapshot of
            // the selection.
            List<ElementId> selectedElementsIds = uiApp.ActiveUIDocument.Selection.GetElementIds().ToList();
            List<Rebar> selectedRebars = selectedElementsIds
                                                .Where(elemId => uiApp.ActiveUIDocument.Document.GetElement(elemId) is Rebar)
                                                .Select(elemId => uiApp.ActiveUIDocument.Document.GetElement(elemId) as Rebar)
                                                .ToList();
            List<FabricArea> selectedFabricAreas = selectedElementsIds
                                                .Where(elemId => uiApp.ActiveUIDocument.Document.GetElement(elemId) is FabricArea)
                                                .Select(elemId => uiApp.ActiveUIDocument.Document.GetElement(elemId) as FabricArea)
                                                .ToList();

            return (selectedRebars, selectedFabricAreas);
        }
    }
}
