namespace SolleRen.CommonControls.UI.TreeConfiguration.Classes
{
    /// <summary>
    /// Colour of the header of a settings tab list, so that one kind of settings stands apart.
    /// </summary>
    public enum CustomTabControlHeaderColor
    {
        Default,
        DeepPurple
    }
}
