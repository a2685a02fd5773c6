/*
 * Ties one beam reinforcement configuration to the rebar entries created from it, with key-based
 * add and remove.
 */
using System.Collections.Generic;
using SolleRen.Revit.ReinforcementTools.Enums;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;

public class BeamReinforcementInfo
{
    public BeamReinforcementConfig BeamRebarConfiguration { get; set; } = new();

    public List<RebarKeyAndValue<long, OwnerProperty>> RebarTypeAndIds { get; set; } = new();

    public BeamReinforcementInfo() { }
    /// <summary>
    /// The list is kept by reference, so later changes also show in the caller's list.
    /// </summary>
    public BeamReinforcementInfo(BeamReinforcementConfig reinfConfig, List<RebarKeyAndValue<long, OwnerProperty>> rebarTypeAndIds)
    {
        BeamRebarConfiguration = reinfConfig;
        RebarTypeAndIds = rebarTypeAndIds;
    }

    public void AddRebarTypeAndIds(List<RebarKeyAndValue<long, OwnerProperty>> rebarTypeAndIds)
    {
        RebarTypeAndIds.AddRange(rebarTypeAndIds);
    }

    /// <summary>
    /// Removes every entry whose Key is in rebarIds, scanning backwards so RemoveAt never skips an
    /// item. For keys [3,4,3] and ids [3] the result is [4].
    /// </summary>
    public void RemoveRebarTypeAndIdsById(List<long> rebarIds)
    {
        if (rebarIds.Count != 0)
        {
            // Removes all rebar with specific ids from the Rebar Ids list
            for (int i = RebarTypeAndIds.Count - 1; i >= 0; i--)
            {
                // Removes from the RebarTypes list as well
                for (int j = 0; j < rebarIds.Count; j++)
                {
                    if (RebarTypeAndIds[i].Key == rebarIds[j])
                    {
                        RebarTypeAndIds.RemoveAt(i);
                        break;
                    }
                }
            }
        }
    }
}
