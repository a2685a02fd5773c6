namespace SolleRen.Revit.FramingDimensioning.BusinessLogic.Model.Rule
{
    /// <summary>
    /// Which point elements a rule takes: all, only face-based ones, or only hosted ones.
    /// </summary>
    public enum PointFaceOrHostBasedFilter
    {
        Any,
        FaceBased,
        HostBased
    }
}
