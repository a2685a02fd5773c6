namespace SolleRen.Repository.Revit
{
    /// <summary>
    /// Placeholder: callers import this namespace but use no type from it.
    /// </summary>
    internal static class NamespaceAnchor
    {
    }
}
