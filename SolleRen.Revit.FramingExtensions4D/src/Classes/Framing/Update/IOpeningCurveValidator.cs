namespace SolleRen.Revit.FramingExtensions4D.Classes.Framing.Update
{
    /// <summary>
    /// Tells whether an opening's curve can be framed.
    /// </summary>
    public interface IOpeningCurveValidator
    {
        bool IsCurveValidForFrame(Autodesk.Revit.DB.Curve c);
    }
}
