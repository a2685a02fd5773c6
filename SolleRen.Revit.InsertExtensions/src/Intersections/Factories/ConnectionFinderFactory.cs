using SolleRen.Revit.FramingExtensions4D.Forms.SmartDetails.VM.Rules;
using SolleRen.Revit.InsertExtensions.Intersections.Finders;
using SolleRen.Revit.InsertExtensions.Model.Base;
using SolleRen.Revit.InsertExtensions.Model.Types;

namespace SolleRen.Revit.InsertExtensions.Intersections.Factories
{
    /// <summary>
    /// Makes the connection finder of a host for a rule.
    /// </summary>
    public class ConnectionFinderFactory
    {
        private readonly ElementHost _host;
        private readonly SDRule _rule;

        public ConnectionFinderFactory(ElementHost host, SDRule rule)
        {
            _host = host;
            _rule = rule;
        }

        public IConnectionFinder Create(ConnectionDirection direction)
        {
            return new LocationLineConnectionFinder(_host, _rule, direction);
        }
    }
}
