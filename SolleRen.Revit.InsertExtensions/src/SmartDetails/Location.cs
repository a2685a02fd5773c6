namespace SolleRen.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop
{
    /// <summary>
    /// Where on the host a joint lies: at the start of its location line, at its end, or between the two.
    /// Kept in the InsertExtensions assembly (see LayoutDirection).
    /// </summary>
    public enum Location
    {
        HorizontalStart,
        HorizontalEnd,
        HorizontalMiddle
    }
}
