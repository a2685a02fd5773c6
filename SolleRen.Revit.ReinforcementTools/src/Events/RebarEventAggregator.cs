/*
 * Provides one process-wide Prism event aggregator in a static field, plus two pub-sub events with
 * their payloads. One payload is a set of flags saying which rebar settings changed, and the other
 * carries a Revit rebar style. Publishers and subscribers reach each other only by going through
 * that same static aggregator.
 */
using Autodesk.Revit.DB.Structure;
using Prism.Events;
using System;

namespace SolleRen.Revit.ReinforcementTools.Events
{
    public class RebarEventAggregator
    {
        /// <summary>
        /// Static and initialized once, so every caller and every instance of this class share one
        /// aggregator.
        /// </summary>
        public static IEventAggregator EventAggregator = new EventAggregator();

        public RebarEventAggregator()
        {

        }
    }
    internal class UpdateSettingsEvent : PubSubEvent<UpdateSettingsPayload> { }
    /// <summary>
    /// Represents the payload for the UpdateSettingsEvent, containing status flags for various update events related to rebar settings.
    /// </summary>
    public class UpdateSettingsPayload : EventArgs
    {
        public bool IsEdgeBarLengthSettingsUpdated { get; set; }
        public bool IsRebarBarSettingsUpdated { get; set; }
        public bool IsEdgeBarCoverSettingsUpdated { get; set; }
        /// <summary>
        /// Nullable, but it starts as false rather than null unless a publisher sets it.
        /// </summary>
        public bool? NotAsTop { get; set; } = false;
        public bool IsWallUStirrupCoverSettingsUpdated { get; set; }
        public bool IsWallUStirrupLengthSettingsUpdated { get; set; }
        public bool IsOStirrupHookSettingsUpdated { get; set; }
        public bool IsDifferentFromAnotherSideUpdated { get; set; }
        public bool RowPosUpdate { get; set; }
        public bool MainBarCountChanged { get; set; }
        public bool BeamTypeChanged { get; set; }
        public bool? NotAsLeft { get; set; } = false;
    }
    internal class UpdateRebarStyleEvent : PubSubEvent<UpdateRebarStylePayload> { }
    internal class UpdateRebarStylePayload : EventArgs
    {
        public RebarStyle RebarStyle { get; set; }
    }
}
