/*
 * Keeps the column reinforcement records and removes a record by matching its configuration GUID.
 */
using System.Collections.Generic;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;

public class ColumnReinforcementObject
{
    public List<ColumnReinforcementInfo> ColumnReinforcementData { get; set; } = new();

    public void AddReinforcementData(ColumnReinforcementInfo newReinforcementInfo)
    {
        ColumnReinforcementData.Add(newReinforcementInfo);
    }

    public void RemoveReinforcementData(ColumnReinforcementInfo newReinforcementInfo)
    {
        // Only the first record with that GUID is removed; with no match the list stays unchanged.
        ColumnReinforcementData.Remove(ColumnReinforcementData.Find(x => 
            x.ColumnRebarConfiguration.GUID == newReinforcementInfo.ColumnRebarConfiguration.GUID));
    }
}
