using System;
using Autodesk.Revit.UI;

namespace SolleRen.Licensing
{
    /// <summary>
    /// Runs a tool only when its licence check passes; otherwise the user is told and nothing runs.
    /// </summary>
    public static class LicencingValidation
    {
        public static void StartIfValid(Action run, Func<bool> check)
        {
            if (check())
            {
                run();
                return;
            }

            TaskDialog.Show("Licence", Licenses.LastRefusal ?? "No valid licence was found; the tool does not run.");
        }
    }
}
