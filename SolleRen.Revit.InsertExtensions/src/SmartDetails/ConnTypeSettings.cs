using System.Collections.Generic;
using Autodesk.Revit.DB;
using SolleRen.Revit.InsertExtensions.Model.Types;

namespace SolleRen.Revit.FramingExtensions4D.Forms.SmartDetails.VM.Tabs
{
    /// <summary>
    /// The joint a rule looks for: its type, the side of the host it is searched on, its name and the categories of
    /// the elements that may form it. Kept in the InsertExtensions assembly (see LayoutDirection).
    /// </summary>
    public class ConnTypeSettings
    {
        public ConnectionType ConnectionType { get; set; }
        public ConnectionDirection ConnectionDirection { get; set; }
        public string DisplayName { get; set; }
        public List<BuiltInCategory> Categories { get; set; } = new List<BuiltInCategory>();
    }
}
