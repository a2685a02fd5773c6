// Stand-in for Revit's API: the selection of a document in the user interface, and the pick prompts.
// The stand-in has no user to pick: a prompt answers with the picks the caller queued beforehand (QueuePick), keeping
// those the selection filter allows; when nothing is queued, the user is taken to have cancelled (Esc) and the prompt
// throws Autodesk.Revit.Exceptions.OperationCanceledException, as Revit does.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType
    {
        Nothing = 0,
        Element = 1,
        PointOnElement = 2,
        Edge = 3,
        Face = 4,
        LinkedElement = 5,
        Subelement = 6,
    }

    public interface ISelectionFilter
    {
        bool AllowElement(Element elem);
        bool AllowReference(Reference reference, XYZ position);
    }

    public partial class Selection : APIObject
    {
        private readonly Document _document;

        internal Selection(Document document)
        {
            _document = document;
        }

        private SelectionState State => SelectionState.Of(_document);

        /// <summary>The ids of the elements selected now (those still in the document).</summary>
        public ICollection<ElementId> GetElementIds() =>
            State.SelectedIds.Where(id => _document.GetElement(id) != null).ToList();

        public void SetElementIds(ICollection<ElementId> elementIds)
        {
            if (elementIds == null) throw new ArgumentNullException(nameof(elementIds));
            State.SelectedIds = elementIds.Where(id => id != null).Distinct().ToList();
        }

        public Reference PickObject(ObjectType objectType) => PickObject(objectType, null, string.Empty);

        public Reference PickObject(ObjectType objectType, string statusPrompt) => PickObject(objectType, null, statusPrompt);

        public Reference PickObject(ObjectType objectType, ISelectionFilter selectionFilter) => PickObject(objectType, selectionFilter, string.Empty);

        /// <summary>The first allowed pick of the next queued answer; cancels when none is queued.</summary>
        public Reference PickObject(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt)
        {
            while (true)
            {
                var picks = Next(objectType, selectionFilter);
                if (picks.Count > 0) return picks[0];
            }
        }

        public IList<Reference> PickObjects(ObjectType objectType) => PickObjects(objectType, null, string.Empty);

        public IList<Reference> PickObjects(ObjectType objectType, string statusPrompt) => PickObjects(objectType, null, statusPrompt);

        public IList<Reference> PickObjects(ObjectType objectType, ISelectionFilter selectionFilter) =>
            PickObjects(objectType, selectionFilter, string.Empty);

        /// <summary>The allowed picks of the next queued answer (Finish pressed after them); cancels when none is queued.</summary>
        public IList<Reference> PickObjects(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt) =>
            Next(objectType, selectionFilter);

        public IList<Reference> PickObjects(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt, IList<Reference> pPreSelected)
        {
            var picks = Next(objectType, selectionFilter);
            return (pPreSelected ?? new List<Reference>()).Concat(picks).ToList();
        }

        /// <summary>
        /// Stand-in: queues the user's answer to the next pick prompt: the elements picked (whole elements), then Finish.
        /// An answer with no element is a Finish with nothing picked.
        /// </summary>
        public void QueuePick(params Element[] elements)
        {
            QueuePick(elements.Select(e => new Reference(e)).ToArray());
        }

        /// <summary>Stand-in: queues the user's answer to the next pick prompt (references to elements).</summary>
        public void QueuePick(params Reference[] references)
        {
            State.QueuedPicks.Enqueue(references.ToList());
        }

        private IList<Reference> Next(ObjectType objectType, ISelectionFilter selectionFilter)
        {
            if (State.QueuedPicks.Count == 0)
                throw new Autodesk.Revit.Exceptions.OperationCanceledException("The user aborted the pick operation.");
            var picks = State.QueuedPicks.Dequeue();
            return picks.Where(r => Allowed(r, objectType, selectionFilter)).ToList();
        }

        private bool Allowed(Reference reference, ObjectType objectType, ISelectionFilter selectionFilter)
        {
            var element = _document.GetElement(reference);
            if (element == null) return false;
            switch (objectType)
            {
                case ObjectType.Face:
                    if (!(reference.GeometryObject is Face)) return false;
                    break;
                case ObjectType.Edge:
                    if (!(reference.GeometryObject is Edge)) return false;
                    break;
                case ObjectType.Element:
                    if (reference.GeometryObject != null) return false;
                    break;
            }
            if (selectionFilter == null) return true;
            if (!selectionFilter.AllowElement(element)) return false;
            return objectType == ObjectType.Element || selectionFilter.AllowReference(reference, reference.GlobalPoint);
        }
    }

    /// <summary>Stand-in: the selection and the queued picks of one document (not part of the model: no undo).</summary>
    internal sealed class SelectionState
    {
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Document, SelectionState> States =
            new System.Runtime.CompilerServices.ConditionalWeakTable<Document, SelectionState>();

        public List<ElementId> SelectedIds { get; set; } = new List<ElementId>();
        public Queue<List<Reference>> QueuedPicks { get; } = new Queue<List<Reference>>();

        public static SelectionState Of(Document document) => States.GetValue(document, d => new SelectionState());
    }
}
