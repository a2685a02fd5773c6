/*
 * Lets the user pick a single face in the active Revit view and returns that face, optionally
 * together with its element. Two of the picking helpers limit the pick to walls and to
 * non-structural-excluded concrete or precast-concrete structural columns and framing.
 * SelectAnyFace applies no filter at all. Every helper returns null when the user cancels the
 * pick. Every helper also resolves the picked reference to a face instance through
 * GetSelectedFace.
 */
using SolleRen.ElementUtils;
using SolleRen.Geometry;
using SolleRen.Utilities;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.SelectionFilters
{
    public class BeamColumnWallFaceSelectionFilter : ISelectionFilter
    {
        public Document Doc { get; set; }

        public BeamColumnWallFaceSelectionFilter(Document document)
        {
            Doc = document;
        }

        /// <summary>
        /// Columns and framing pass only if their family's structural material is concrete or
        /// precast concrete and their structural type is not NonStructural. Walls pass whatever
        /// their material.
        /// </summary>
        public bool AllowElement(Element element)
        {
            if ((element.IsElementOfCategory(BuiltInCategory.OST_StructuralColumns)
                || element.IsElementOfCategory(BuiltInCategory.OST_StructuralFraming))
                && ((element as FamilyInstance).Symbol.Family.StructuralMaterialType == StructuralMaterialType.Concrete
                || (element as FamilyInstance).Symbol.Family.StructuralMaterialType == StructuralMaterialType.PrecastConcrete)
                && (element as FamilyInstance).StructuralType != StructuralType.NonStructural)
            {
                return true;
            }

            if (element.IsElementOfCategory(BuiltInCategory.OST_Walls))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Every reference is accepted, so element category alone decides which faces can be
        /// picked.
        /// </summary>
        public bool AllowReference(Reference refer, XYZ point)
        {
            return true;
        }

        public static Face SelectFace(UIApplication uiApp)
        {
            ISelectionFilter filter = new BeamColumnWallFaceSelectionFilter(uiApp.ActiveUIDocument.Document);
            Reference pickedFaceReference;
            try
            {
                pickedFaceReference = uiApp.ActiveUIDocument.Selection.PickObject(
                   ObjectType.Face,
                   filter,
                   "Select a Face");
            }
            catch (OperationCanceledException)
            {
                return null;
            }

            var selectedElement = uiApp.ActiveUIDocument.Document.GetElement(pickedFaceReference);
            return GetSelectedFace(selectedElement, pickedFaceReference);
        }

        /// <summary>
        /// Works like SelectFace but also returns the picked element, and returns (null, null) on
        /// cancel.
        /// </summary>
        public static (Face face, Element element) SelectFaceAndElement(UIApplication uiApp)
        {
            ISelectionFilter filter = new BeamColumnWallFaceSelectionFilter(uiApp.ActiveUIDocument.Document);
            Reference pickedFaceReference;
            try
            {
                pickedFaceReference = uiApp.ActiveUIDocument.Selection.PickObject(
                  ObjectType.Face,
                  filter,
                  "Select a Face");
            }
            catch (OperationCanceledException)
            {
                return (null, null);
            }

            var selectedElement = uiApp.ActiveUIDocument.Document.GetElement(pickedFaceReference);
            return (GetSelectedFace(selectedElement, pickedFaceReference), selectedElement);
        }

        /// <summary>
        /// Uses no selection filter, so a face of any element in the view can be picked.
        /// </summary>
        public static Face SelectAnyFace(UIApplication uiApp)
        {
            Reference pickedFaceReference;
            try
            {
                pickedFaceReference = uiApp.ActiveUIDocument.Selection.PickObject(
                    ObjectType.Face,
                    "Select a Face");
            }
            catch (OperationCanceledException)
            {
                return null;
            }

            var selectedElement = uiApp.ActiveUIDocument.Document.GetElement(pickedFaceReference);
            return GetSelectedFace(selectedElement, pickedFaceReference);
        }

        /// <summary>
        /// Matches the face taken from the reference to an entry in the element's face list. The
        /// match uses the untransformed origin and area of the face, compared with the helpers'
        /// point and double equality.
        /// </summary>
        private static Face GetSelectedFace(Element selectedElement, Reference selectedFaceRef)
        {
            var selectedFace = selectedElement.GetGeometryObjectFromReference(selectedFaceRef) as Face;

            //compare origins
            var selectedFaceOrigin = selectedFace.GetNotTransformedOrigin();
            var faceWithTransfoms = selectedElement.GetFacesAndTransformAll(true);
            var notTranformedFace = faceWithTransfoms.Find(x =>
                x.GetNotTransformedOrigin().IsTwoPointsEqual(selectedFaceOrigin)
                && x.Face.Area.IsDoublesEqual(selectedFace.Area));

            var faces = selectedElement.GetFacesAll();
            // The second lookup compares against GetOrigin of the matched entry, so the face
            // returned comes from the element's own GetFacesAll list.
            selectedFace = faces.Find(x => x.GetNotTransformedOrigin().IsTwoPointsEqual(notTranformedFace.GetOrigin())
               && x.Area.IsDoublesEqual(selectedFace.Area));
            return selectedFace;
        }
    }
}
