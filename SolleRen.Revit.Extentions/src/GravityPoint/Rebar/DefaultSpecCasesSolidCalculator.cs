using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace SolleRen.Revit.Extentions.GravityPoint.Rebar
{
    /// <summary>
    /// Для расчета сложных стержней с override-ргаметрами по умолчанию
    /// </summary>
    public class DefaultSpecCasesSolidCalculator : NoSolidRebarMassBase
    {
        /// <summary>
        /// Passes true as the base class's second argument.
        /// </summary>
        public DefaultSpecCasesSolidCalculator(Document doc) : base(doc, true) { }

        protected override View3D? GetView()
        {
            // Returns null when the active view is not a 3D view, since the as-cast yields null
            // rather than throwing.
            return new UIDocument(_doc).ActiveView as View3D;
        }
    }
}
