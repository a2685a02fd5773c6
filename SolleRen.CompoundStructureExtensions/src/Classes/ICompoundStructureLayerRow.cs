namespace SolleRen.CompoundStructureExtensions.Classes
{
    /// <summary>
    /// A layer as a saved row of settings describes it: its index in the structure (0 is the exterior layer), the
    /// name of its function and the name of its material ("by Category" when it has none).
    /// </summary>
    public interface ICompoundStructureLayerRow
    {
        int Number { get; }
        string Function { get; }
        string Material { get; }
    }
}
