/*
 * Links one column reinforcement configuration with the rebar entries made from it and updates
 * that list by key.
 */
using System.Collections.Generic;
using SolleRen.Revit.ReinforcementTools.Enums;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;

public class ColumnReinforcementInfo
{
    public ColumnReinforcementConfig ColumnRebarConfiguration { get; set; } = new();

    public List<RebarKeyAndValue<long, OwnerProperty>> RebarTypeAndIds { get; set; } = new();

    public ColumnReinforcementInfo() { }
    /// <summary>
    /// Stores the given list itself, not a copy.
    /// </summary>
    public ColumnReinforcementInfo(ColumnReinforcementConfig reinfConfig, List<RebarKeyAndValue<long, OwnerProperty>> rebarTypeAndIds)
    {
        ColumnRebarConfiguration = reinfConfig;
        RebarTypeAndIds = rebarTypeAndIds;
    }

    public void AddRebarTypeAndIds(List<RebarKeyAndValue<long, OwnerProperty>> rebarTypeAndIds)
    {
        RebarTypeAndIds.AddRange(rebarTypeAndIds);
    }

    /// <summary>
    /// Drops every entry whose Key occurs in rebarIds, and an empty rebarIds leaves the list
    /// unchanged. The loop runs from the end, so each RemoveAt shifts only entries already checked.
    /// The break stops the inner scan because index i now holds another entry or lies past the end.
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
