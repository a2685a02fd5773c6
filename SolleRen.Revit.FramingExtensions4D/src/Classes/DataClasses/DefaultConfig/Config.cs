using System.ComponentModel;

namespace SolleRen.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig
{
    /// <summary>
    /// Framing configuration definitions shared by the tools.
    /// </summary>
    public class Config
    {
        /// <summary>
        /// The kind of a framing configuration. The description is the text shown for it.
        /// </summary>
        public enum ConfigurationType
        {
            [Description("-- None --")]
            NONE,
            Wood,
            WoodLog,
            Siding,
            VerticalSiding,
            Batting,
            CwBottomPlates
        }
    }
}
