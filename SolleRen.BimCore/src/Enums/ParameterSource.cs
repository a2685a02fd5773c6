namespace SolleRen.BimCore.Enums
{
    /// <summary>
    /// Where a parameter is read from.
    /// </summary>
    public enum ParameterSource
    {
        Instance
    }
}
