using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using System.Linq;

namespace SolleRen.Revit.ReinforcementTools.BuisnessLogic.Rebars
{
    /// <summary>
    /// Acts on a set of reinforcement elements in the document's active view: selects, hides or isolates them, or
    /// shows bars as solids. A null set counts as empty. Changes to the view need the caller's open transaction.
    /// </summary>
    static class RebarsUpdater
    {
        /// <summary>
        /// Makes the elements the current selection (an empty set clears it).
        /// </summary>
        public static Result SetReinforcementSelected(Document doc, IList<Element> elements)
        {
            new UIDocument(doc).Selection.SetElementIds(GetIds(elements));
            return Result.Succeeded;
        }

        /// <summary>
        /// Hides the elements in the active view for good.
        /// </summary>
        public static Result HideReinforcements(Document doc, IList<Element> elements)
        {
            return InActiveView(doc, elements, (view, ids) => view.HideElements(ids));
        }

        /// <summary>
        /// Hides the elements in the active view until its temporary hide/isolate mode is reset.
        /// </summary>
        public static Result HideTemporaryReinforcements(Document doc, IList<Element> elements)
        {
            return InActiveView(doc, elements, (view, ids) => view.HideElementsTemporary(ids));
        }

        /// <summary>
        /// Shows only the elements in the active view until its temporary hide/isolate mode is reset.
        /// </summary>
        public static Result IsolateTemporaryReinforcements(Document doc, IList<Element> elements)
        {
            return InActiveView(doc, elements, (view, ids) => view.IsolateElementsTemporary(ids));
        }

        /// <summary>
        /// Shows only the elements in the active view for good, by hiding every other element of the view that can
        /// be hidden.
        /// </summary>
        public static Result IsolateReinforcements(Document doc, IList<Element> elements)
        {
            return InActiveView(doc, elements, (view, ids) =>
            {
                List<ElementId> others = new FilteredElementCollector(doc, view.Id)
                    .Where(x => !ids.Contains(x.Id) && x.CanBeHidden(view))
                    .Select(x => x.Id)
                    .ToList();
                if (others.Count != 0)
                {
                    view.HideElements(others);
                }
            });
        }

        /// <summary>
        /// Shows the bars among the elements as solids, or as lines, in the active view; only a 3D view can show
        /// bars as solids.
        /// </summary>
        public static Result SetReinforcementSolid(Document doc, IList<Element> elements, bool solid)
        {
            if (!(doc.ActiveView is View3D view))
            {
                return Result.Failed;
            }
            foreach (Rebar rebar in (elements ?? new List<Element>()).OfType<Rebar>())
            {
                rebar.SetSolidInView(view, solid);
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// Applies the change to the active view for the elements' ids; Cancelled when there is none.
        /// </summary>
        private static Result InActiveView(Document doc, IList<Element> elements, System.Action<Autodesk.Revit.DB.View, List<ElementId>> change)
        {
            List<ElementId> ids = GetIds(elements);
            if (ids.Count == 0)
            {
                return Result.Cancelled;
            }
            change(doc.ActiveView, ids);
            return Result.Succeeded;
        }

        private static List<ElementId> GetIds(IList<Element> elements)
        {
            return (elements ?? new List<Element>()).Where(x => x != null).Select(x => x.Id).Distinct().ToList();
        }
    }
}
