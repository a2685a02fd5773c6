using SolleRen.Wpf.Extensions.Attributes;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid
{
    /// <summary>
    /// Defines how framing configuration is linked with a layer.
    /// </summary>
    public enum FramingConfigurationLinkWithLayer
    {
        /// <summary>
        /// Indicates a fixed link between framing configuration and a layer.
        /// </summary>
        [LocalizationKey("globalCaptionFixed", "Fixed")]
        Fixed,
        /// <summary>
        /// Indicates a variable link between framing configuration and a layer.
        /// </summary>
        [LocalizationKey("globalCaptionVariable", "Variable")]
        Variable
    }
}
