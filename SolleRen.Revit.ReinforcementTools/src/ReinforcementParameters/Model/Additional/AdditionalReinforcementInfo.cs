/*
 * Pairs one additional-reinforcement configuration with the rebar entries made from it, and lets
 * callers append entries or drop them by key.
 */
using System.Collections.Generic;
using SolleRen.Revit.ReinforcementTools.Enums;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Additional;

public class AdditionalReinforcementInfo
{
    public AdditionalReinforcementConfig RebarConfiguration { get; set; } = new();

    public List<RebarKeyAndValue<long, OwnerProperty>> RebarTypeAndIds { get; set; } = new();

    public AdditionalReinforcementInfo() { }
    /// <summary>
    /// The list is kept by reference, not copied, so later adds and removals also change the
    /// caller's list.
    /// </summary>
    public AdditionalReinforcementInfo(AdditionalReinforcementConfig reinfConfig, List<RebarKeyAndValue<long, OwnerProperty>> rebarTypeAndIds)
    {
        RebarConfiguration = reinfConfig;
        RebarTypeAndIds = rebarTypeAndIds;
    }

    public void AddRebarTypeAndIds(IEnumerable<RebarKeyAndValue<long, OwnerProperty>> rebarTypeAndIds)
    {
        RebarTypeAndIds.AddRange(rebarTypeAndIds);
    }

    /// <summary>
    /// Drops every entry whose Key equals any given key, with int keys widened to long for the
    /// comparison. The backward walk keeps RemoveAt from shifting unvisited items: keys [5,7,5]
    /// with input [5] lose indices 2 and 0, leaving [7].
    /// </summary>
    public void RemoveRebarTypeAndIds(List<RebarKeyAndValue<int, OwnerProperty>> rebarTypeAndIds)
    {
        if (rebarTypeAndIds.Count != 0)
        {
            // Removes all rebar with specific ids from the Rebar Ids list
            for (int i = RebarTypeAndIds.Count - 1; i >= 0; i--)
            {
                // Removes from the RebarTypes list as well
                for (int j = 0; j < rebarTypeAndIds.Count; j++)
                {
                    if (RebarTypeAndIds[i].Key == rebarTypeAndIds[j].Key)
                    {
                        RebarTypeAndIds.RemoveAt(i);
                        break;
                    }
                }
            }
        }
    }
}
