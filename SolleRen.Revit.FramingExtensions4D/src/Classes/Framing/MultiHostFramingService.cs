using System;
using Autodesk.Revit.DB;

namespace SolleRen.Revit.FramingExtensions4D.Classes.Framing
{
    /// <summary>
    /// Keeps the open framing check form (if a tool shows one) in step with changes made elsewhere,
    /// such as new host type links.
    /// </summary>
    public class MultiHostFramingService
    {
        /// <summary>
        /// Set by the framing check form while it is open: reloads it from the document.
        /// </summary>
        public Action<Document> RefreshCheckFramingsFormAction { get; set; }

        /// <summary>
        /// Reloads the open framing check form from the document; nothing happens when none is open.
        /// </summary>
        public void RefreshCheckFreamingsForm(Document doc)
        {
            RefreshCheckFramingsFormAction?.Invoke(doc);
        }
    }
}
