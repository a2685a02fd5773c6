/*
 * Wraps a rebar host model for the UI and, when a family symbol is given, builds the host-info
 * view model first and then the configuration view model that is handed that instance, so the
 * configuration choices can follow it.
 */
using SolleRen.Common.Model;
using SolleRen.Repository.Common;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.RebarHost.Model;
using System.Collections.Generic;
using System.ComponentModel;
using Autodesk.Revit.DB;
using System.Xml.Serialization;

namespace SolleRen.Revit.ReinforcementTools.RebarHost.ViewModel
{
    public class RebarHostAndConfigInfoVM : ModelWrapperSimple<RebarHostAndConfigInfo>, INotifyPropertyChanged
    {
        public RebarHostInfoVM RebartHostTypeInfo { get; set; }
        public RebarHostConfigVM ConfigInfo { get; set; }
        /// <summary>
        /// Both child view models stay null when no family symbol is given. Passing a column list
        /// makes the configuration choices column-based instead of beam-based.
        /// </summary>
        public RebarHostAndConfigInfoVM(RebarHostAndConfigInfo model, FamilySymbol rebartHostType, List<DeserializedObjectFromFile<BeamReinforcementConfig>> allBeamConfigs, List<DeserializedObjectFromFile<ColumnReinforcementConfig>> allColumnConfigs = null) : base(model)
        {
            if (rebartHostType != null)
            {
                this.RebartHostTypeInfo = new RebarHostInfoVM(model.RebartHostTypeInfo, rebartHostType);

                // This must run after RebartHostTypeInfo is set, because the configuration view
                // model subscribes to that instance's property changes and filters its choices by
                // that instance's BType.
                this.ConfigInfo = new RebarHostConfigVM(model.ConfigInfo, this.RebartHostTypeInfo, allBeamConfigs, allColumnConfigs);
            }
        }
    }
}
