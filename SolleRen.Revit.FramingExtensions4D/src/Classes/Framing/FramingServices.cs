namespace SolleRen.Revit.FramingExtensions4D.Classes.Framing
{
    /// <summary>
    /// The framing services shared by the tools of the session.
    /// </summary>
    public static class FramingServices
    {
        public static MultiHostFramingService MultiHostFramingService { get; } = new MultiHostFramingService();
    }
}
