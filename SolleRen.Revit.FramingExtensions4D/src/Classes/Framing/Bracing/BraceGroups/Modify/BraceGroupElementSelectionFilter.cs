/*
 * Limits interactive picking to elements that the wrapped stud filter accepts and that belong to a
 * bracing group segment of their frame.
 */
using Autodesk.Revit.DB;

using SolleRen.Revit.FramingExtensions4D.Classes.DataClasses;
using SolleRen.Revit.FramingExtensions4D.Classes.Selection;
using SolleRen.Revit.FramingExtensions4D.Classes.Services.Search;

namespace SolleRen.Revit.FramingExtensions4D.Classes.Framing.Bracing.BraceGroups.Modify
{
    public class BraceGroupElementSelectionFilter : Autodesk.Revit.UI.Selection.ISelectionFilter
    {
        private readonly Autodesk.Revit.UI.Selection.ISelectionFilter _studFilter;

        public BraceGroupElementSelectionFilter(Autodesk.Revit.UI.Selection.ISelectionFilter studFilter)
        {
            _studFilter = studFilter;
        }

        public bool AllowElement(Element elem)
        {
            // The supplied filter is checked first, so the costlier frame lookup runs only for
            // elements it already allows.
            if (_studFilter.AllowElement(elem))
            {
                // Any exception while finding the frame or segment is swallowed, and the element
                // is rejected.
                try
                {
                    TotalFrame? frameForRoot = ExtractFrameRelatedDataFromElement.GetFrameFromStud(elem, null);
                    if (frameForRoot?.CommonWallFrameInfo != null)
                    {
                        // The segment is matched by the element's UniqueId.
                        var segment = frameForRoot.FindBracingGroupSegmentByBeamUid(elem.UniqueId);
                        if (segment != null)
                        {
                            return true;
                        }
                    }
                }
                catch
                {
                }
            }
            return false;
        }

        public bool AllowReference(Reference reference, XYZ position)
        {
            // Returning false here means only whole elements can be picked, never faces, edges or
            // points.
            return false;
        }
    }
}
