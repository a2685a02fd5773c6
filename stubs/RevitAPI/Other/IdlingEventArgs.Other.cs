// Stand-in for Revit's API: the arguments of UIApplication's Idling event. Declared so that the
// namespace Autodesk.Revit.UI.Events, which SolleRen.Revit.Extentions.VB and SolleRen.Revit.ReinforcementTools import, exists; no member is called yet.
using System;

namespace Autodesk.Revit.UI.Events
{
    public partial class IdlingEventArgs : EventArgs
    {
    }
}
