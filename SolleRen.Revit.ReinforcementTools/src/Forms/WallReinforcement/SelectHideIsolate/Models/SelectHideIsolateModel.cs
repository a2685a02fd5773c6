using SolleRen.Revit.ReinforcementTools.Enums;

namespace SolleRen.Revit.ReinforcementTools.Forms.WallReinforcement.SelectHideIsolate.Models
{
    /// <summary>
    /// Model for SelectHideIsolate form.
    /// </summary>
    public class SelectHideIsolateModel
    {
        /// <summary>
        /// What rebar to select
        /// </summary>
        public SelectRebars SelectRebars { get; set; }

        /// <summary>
        /// Should the action be temporary
        /// </summary>
        public bool Temporary { get; set; }

        /// <summary>
        /// Should the action include the host
        /// </summary>
        public bool IncludeHost { get; set; }

        /// <summary>
        /// Should the action include the hosted elements
        /// </summary>
        public bool IncludeHostedElements { get; set; }

        /// <summary>
        /// SelectRebars and both include flags start as their defaults (false); Temporary is set by
        /// the view model.
        /// </summary>
        public SelectHideIsolateModel()
        {
        }
    }
}
