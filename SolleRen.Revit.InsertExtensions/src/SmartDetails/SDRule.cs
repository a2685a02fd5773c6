using SolleRen.Revit.FramingExtensions4D.Forms.SmartDetails.VM.Tabs;

namespace SolleRen.Revit.FramingExtensions4D.Forms.SmartDetails.VM.Rules
{
    /// <summary>
    /// A smart detail rule: which joints it is about. Kept in the InsertExtensions assembly (see LayoutDirection).
    /// </summary>
    public class SDRule
    {
        public ConnTypeSettings ConnTypeSettings { get; set; } = new ConnTypeSettings();
    }
}
