namespace SolleRen.GeometryAnalyzer.Models
{
    /// <summary>
    /// A cut found in an element.
    /// </summary>
    public class CutInfo
    {
    }

    /// <summary>
    /// A face of a parsed element.
    /// </summary>
    public class FaceInfo
    {
    }
}
