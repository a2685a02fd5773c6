using Autodesk.Revit.DB;

namespace SolleRen.Revit.Extentions.GravityPoint.Rebar
{
    /// <summary>
    /// Base of the calculators of a rebar's mass for bars that have no solid of their own; each
    /// calculator tells which 3D view it works in.
    /// </summary>
    public abstract class NoSolidRebarMassBase
    {
        protected Document _doc;
        protected bool _defaultSpecCases;

        protected NoSolidRebarMassBase(Document doc, bool defaultSpecCases)
        {
            _doc = doc;
            _defaultSpecCases = defaultSpecCases;
        }

        protected abstract View3D GetView();
    }
}
