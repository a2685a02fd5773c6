/*
 * Links one configuration and its layer info to the rebars created from it, stored as Id and
 * OwnerProperty pairs. Pairs are appended in bulk and removed by Id.
 */
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;
using System.Collections.Generic;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall
{
    public class WallReinforcementInfo
    {
        public HostObjectLayerConfigVM LayerInfo { get; set; }

        public WallReinforcementConfiguration WallReinforcementConfiguration { get; set; } = new WallReinforcementConfiguration();
        public List<long> RebarIds { get; set; } = new List<long>();

        /// <summary>
        /// RebarId AND OwnerProperty(NonBar, A_Stirrup, B_Stirrup...)
        /// </summary>
        public List<RebarKeyAndValue<long, OwnerProperty>> RebarTypeAndIds { get; set; } = new List<RebarKeyAndValue<long, OwnerProperty>>();

        public WallReinforcementInfo()
        {
        }

        /// <summary>
        /// Stores the given objects themselves, not copies. Later adds and removals therefore
        /// change the caller's list too.
        /// </summary>
        public WallReinforcementInfo(WallReinforcementConfiguration reinfConfig, List<RebarKeyAndValue<long, OwnerProperty>> rebarTypeAndIds, HostObjectLayerConfigVM layerInfo)
        {
            this.WallReinforcementConfiguration = reinfConfig;
            RebarTypeAndIds = rebarTypeAndIds;
            LayerInfo = layerInfo;
        }

        public void AddRebarTypeAndIds(List<RebarKeyAndValue<long, OwnerProperty>> rebarTypeAndIds)
        {
            // Appends without checking for Ids already present, so duplicates are kept.
            RebarTypeAndIds.AddRange(rebarTypeAndIds);
        }


        public void RemoveRebarTypeAndIdsById(List<long> rebarIds)
        {
            if (rebarIds.Count != 0)
            {
                // Walks backwards so RemoveAt does not shift entries still to be visited, and
                // breaks because entry i is gone. Every listed key is removed, duplicates
                // included: keys [5, 7, 5] with ids [5] leave [7].
                for (int i = RebarTypeAndIds.Count - 1; i >= 0; i--)
                {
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
}
