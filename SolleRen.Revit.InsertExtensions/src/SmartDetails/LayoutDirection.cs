namespace SolleRen.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop
{
    /// <summary>
    /// How bars or members are laid out along a detail. The namespace belongs to FramingExtensions4D; the type is
    /// kept in the InsertExtensions assembly so that the reinforcement tools, which cannot reference
    /// FramingExtensions4D, can use it.
    /// </summary>
    public enum LayoutDirection
    {
        None,
        Ltr,
        Rtl,
        TopToBottom,
        BottomToTop,
        TopDown,
        FromBottom,
        FromTop,
        ByCount,
        Backward,
        Vertical,
        HorAndVertical,
        DiagonalHoriz,
        Inverted,
        SingleId,
        Even,
        Equal,
        Increasing,
        Decreasing,
        FixedNumber,
        Overall,
        MaxLength
    }
}
