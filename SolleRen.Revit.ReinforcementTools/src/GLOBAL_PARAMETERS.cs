namespace SolleRen.Revit.ReinforcementTools
{
    /// <summary>
    /// Values shared by the reinforcement tools for the running command.
    /// </summary>
    public static class GLOBAL_PARAMETERS
    {
        /// <summary>
        /// Prefix of the library types and configurations for the document's unit system:
        /// "Imperial" or "Metric".
        /// </summary>
        public static string CONF_PREFIX = "Metric";
    }
}
