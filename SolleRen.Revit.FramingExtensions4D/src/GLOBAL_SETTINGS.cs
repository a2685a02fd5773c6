using SolleRen.CommonControls.UI;

namespace SolleRen.Revit.FramingExtensions4D
{
    /// <summary>
    /// User settings shared by the framing tools for the session.
    /// </summary>
    public static class GLOBAL_SETTINGS
    {
        /// <summary>The user's proficiency for the smart dimension tools.</summary>
        public static UserProficiencyLevel UserProficiencySmartDimensions { get; set; }
    }
}
