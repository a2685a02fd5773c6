namespace SolleRen.WorkshopDrawings.TextNote
{
    /// <summary>
    /// The general settings of the text notes a rule places, kept beside their formula.
    /// </summary>
    public class TextNoteGeneralSettings
    {
    }
}
