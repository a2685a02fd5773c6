namespace SolleRen.Revit.FramingExtensions4D.Classes.DataClasses.Opening
{
    /// <summary>
    /// Where the end plane of a plate comes from.
    /// </summary>
    public enum EndLengthenType
    {
        AutoCalculatedFromProfile,
        ExternallyLengthenedByOtherElements
    }
}
