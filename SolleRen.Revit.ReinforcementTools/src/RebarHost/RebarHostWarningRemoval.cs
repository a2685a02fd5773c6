using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace SolleRen.Revit.ReinforcementTools.RebarHost
{
    /// <summary>
    /// Drops the warnings that Revit raises about the rebars of a host (e.g. a bar that lies partly
    /// outside its host) when the command's transaction commits, so the user is not asked about bars
    /// the tool placed on purpose. Other warnings and all errors stay.
    /// </summary>
    public class RebarHostWarningRemoval : IFailuresPreprocessor
    {
        public FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor)
        {
            var document = failuresAccessor.GetDocument();
            foreach (var failure in failuresAccessor.GetFailureMessages(FailureSeverity.Warning).ToList())
            {
                if (failure.GetFailingElementIds().Any(id => document.GetElement(id) is Rebar))
                    failuresAccessor.DeleteWarning(failure);
            }

            return FailureProcessingResult.Continue;
        }
    }
}
