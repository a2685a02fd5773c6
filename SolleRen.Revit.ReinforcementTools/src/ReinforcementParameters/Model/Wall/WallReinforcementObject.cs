/*
 * List of reinforcement info entries. Entries are added as given and removed by configuration
 * GUID.
 */
using System.Collections.Generic;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall
{
    public class WallReinforcementObject
    {
        public List<WallReinforcementInfo> WallReinforcementData { get; set; } = new List<WallReinforcementInfo>();

        public void AddReinforcementData(WallReinforcementInfo newReinforcementInfo)
        {
            WallReinforcementData.Add(newReinforcementInfo);
        }
        public void RemoveReinforcementData(WallReinforcementInfo newReinforcementInfo)
        {
            // Matches by GUID, not by reference, and removes only the first match. With no match,
            // Find returns null and the list is left unchanged.
            WallReinforcementData.Remove(WallReinforcementData.Find(x => x.WallReinforcementConfiguration.GUID == newReinforcementInfo.WallReinforcementConfiguration.GUID));
        }

    }
}
