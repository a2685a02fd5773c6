namespace SolleRen.ElementUtils
{
    /// <summary>
    /// Imported with using static by the column corbel tool.
    /// </summary>
    public static partial class MaterialUtils
    {
    }
}
