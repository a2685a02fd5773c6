namespace SolleRen.Revit.FramingExtensions4D.Forms.SmartAssemblies.Priority;

/// <summary>
/// How the text notes of a smart assembly are placed.
/// </summary>
public enum TextNotePlacementMode
{
    DefaultSmartAssemblies
}

public static class TextNotePlacementModeExtensions
{
    public static bool IsDefaultSmartAssemblies(this TextNotePlacementMode mode)
    {
        return mode == TextNotePlacementMode.DefaultSmartAssemblies;
    }
}
