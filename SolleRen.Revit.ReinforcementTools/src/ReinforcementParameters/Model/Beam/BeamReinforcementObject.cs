/*
 * Keeps the beam reinforcement records and finds the one to drop by configuration GUID.
 */
using System.Collections.Generic;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;

public class BeamReinforcementObject
{
    public List<BeamReinforcementInfo> BeamReinforcementData { get; set; } = new();

    public void AddReinforcementData(BeamReinforcementInfo newReinforcementInfo)
    {
        BeamReinforcementData.Add(newReinforcementInfo);
    }

    public void RemoveReinforcementData(BeamReinforcementInfo newReinforcementInfo)
    {
        // Removes only the first match; if none exists, Remove gets null and leaves the list as it
        // is.
        BeamReinforcementData.Remove(BeamReinforcementData.Find(x => 
            x.BeamRebarConfiguration.GUID == newReinforcementInfo.BeamRebarConfiguration.GUID));
    }
}
