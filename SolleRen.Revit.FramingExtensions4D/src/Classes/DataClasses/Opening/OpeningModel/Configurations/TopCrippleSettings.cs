namespace SolleRen.Revit.FramingExtensions4D.Classes.DataClasses.Opening.OpeningModel.Configurations
{
    /// <summary>
    /// The settings of the cripple studs above an opening; JoinedCrippleSettings extends them for
    /// joined openings.
    /// </summary>
    public class TopCrippleSettings
    {
    }
}
