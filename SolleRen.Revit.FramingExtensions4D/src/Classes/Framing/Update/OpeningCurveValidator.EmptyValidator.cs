/*
 * Supplies an IOpeningCurveValidator that accepts every curve, even null, without inspecting it.
 */
namespace SolleRen.Revit.FramingExtensions4D.Classes.Framing.Update
{
    public class EmptyValidator : IOpeningCurveValidator
    {
        public bool IsCurveValidForFrame(Autodesk.Revit.DB.Curve c)
        {
            return true;
        }
    }
}
