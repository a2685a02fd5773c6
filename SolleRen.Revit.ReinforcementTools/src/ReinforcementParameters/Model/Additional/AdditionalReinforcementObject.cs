/*
 * Keeps the list of additional-reinforcement records and removes them by configuration GUID rather
 * than by reference.
 */
using System.Collections.Generic;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Additional;

public class AdditionalReinforcementObject
{
    public List<AdditionalReinforcementInfo> ReinforcementData { get; set; } = new();

    public void AddReinforcementData(AdditionalReinforcementInfo newReinforcementInfo)
    {
        ReinforcementData.Add(newReinforcementInfo);
    }

    public void RemoveReinforcementData(AdditionalReinforcementInfo newReinforcementInfo)
    {
        // Only the first record with the same GUID is removed; with no match Find yields null and
        // Remove changes nothing.
        ReinforcementData.Remove(ReinforcementData.Find(x => 
            x.RebarConfiguration.GUID == newReinforcementInfo.RebarConfiguration.GUID));
    }
}
