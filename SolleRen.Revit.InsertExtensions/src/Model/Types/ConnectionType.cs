namespace SolleRen.Revit.InsertExtensions.Model.Types
{
    /// <summary>
    /// The kind of joint between two elements.
    /// </summary>
    public enum ConnectionType
    {
        LAngleJoin
    }
}
