namespace SolleRen.Revit.FramingExtensions4D.Classes.CNC.ExportConfig
{
    /// <summary>
    /// The view model of the advanced CNC export settings, handed to the CNC tabs when their
    /// pictures are refreshed. Its settings belong to the CNC export model, which is not part of this
    /// repository.
    /// </summary>
    public class AdvancedConfigVM
    {
    }
}
