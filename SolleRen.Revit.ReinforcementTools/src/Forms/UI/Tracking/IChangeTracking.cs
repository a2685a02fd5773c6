/*
 * Declares contracts for reporting pending changes and accepting them, with a revertible variant
 * that can also reject them.
 */
namespace SolleRen.Revit.ReinforcementTools.Forms.UI.Tracking
{
    public interface IChangeTracking
    {
        bool HasChanges { get; }
        void AcceptChanges();
    }
    public interface IRevertibleChangeTracking : IChangeTracking
    {

        void RejectChanges();
    }
}
