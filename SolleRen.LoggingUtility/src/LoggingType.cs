namespace SolleRen.LoggingUtility.Enums; 

/// <summary>
/// Logging Type
/// </summary>
public enum LoggingType
{
    /// <summary>
    /// Empty
    /// </summary>
    [System.ComponentModel.Description("EMPTY")]
    Empty,

    /// <summary>
    /// Debug
    /// </summary>
    [System.ComponentModel.Description("DEBUG")]
    Debug,

    /// <summary>
    /// Error
    /// </summary>
    [System.ComponentModel.Description("ERROR")]
    Error,

    /// <summary>
    /// Soft Error
    /// </summary>
    [System.ComponentModel.Description("SOFT ERROR")]
    SoftError,

    /// <summary>
    /// Hard Error
    /// </summary>
    [System.ComponentModel.Description("HARD ERROR")]
    HardError
}
