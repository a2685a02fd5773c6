namespace SolleRen.Revit.FramingExtensions4D.Forms.PartConfiguration.VM
{
    /// <summary>
    /// The view model of a sheathing configuration, handed to the sheathing tabs when their pictures
    /// are refreshed. Its settings belong to the framing configuration model, which is not part of
    /// this repository.
    /// </summary>
    public class SheathingConfigurationVM
    {
    }
}
