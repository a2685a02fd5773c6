/*
 * Presents the configuration choices for one rebar host and keeps the host's selected
 * configuration valid. Configurations lists a "-1" None entry followed by the column
 * configurations when a column list was given, otherwise the beam configurations, filtered to the
 * host's BType. Configuration returns the model's current choice if its id is still in that list
 * and otherwise falls back to the first entry, writing the result back into the model. When the
 * host info raises a BType change, both properties are announced as changed so the list is rebuilt
 * and the selection rechecked.
 */
using SolleRen.Common.Model;
using SolleRen.Repository.Common;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.RebarHost.Model;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace SolleRen.Revit.ReinforcementTools.RebarHost.ViewModel
{
    public class RebarHostConfigVM : ModelWrapperSimple<RebarHostConfig>, INotifyPropertyChanged
    {
        List<DeserializedObjectFromFile<BeamReinforcementConfig>> _allBeamConfigs;
        List<DeserializedObjectFromFile<ColumnReinforcementConfig>> _allColumnConfigs;
        RebarHostInfoVM _rebartHostTypeInfo;
        /// <summary>
        /// The column list is optional; passing it switches the whole view model to column
        /// configurations.
        /// </summary>
        public RebarHostConfigVM(RebarHostConfig model, RebarHostInfoVM rebartHostTypeInfo, List<DeserializedObjectFromFile<BeamReinforcementConfig>> allBeamConfigs, List<DeserializedObjectFromFile<ColumnReinforcementConfig>> allColumnConfigs = null) : base(model)
        {
            _rebartHostTypeInfo = rebartHostTypeInfo;

            _allBeamConfigs = allBeamConfigs;

            _allColumnConfigs = allColumnConfigs;

            if(_rebartHostTypeInfo != null)
            {
                // Subscribing here is what ties the choice list to later BType edits on the host
                // info.
                this._rebartHostTypeInfo.PropertyChanged += RebartHostInfoBTypePropertyChanged;
            }
        }

        List<DisplayModel> _configurations;
        /// <summary>
        /// Each read rebuilds the list and stores it in the cache that Configuration reads.
        /// </summary>
        public List<DisplayModel> Configurations
        {
            get
            {
                if(_allColumnConfigs != null)
                {
                    List<DeserializedObjectFromFile<ColumnReinforcementConfig>> columnConfigs = _allColumnConfigs.FindAll(x => x.Item.BType == _rebartHostTypeInfo.Model.BType).ToList();

                    List<DisplayModel> columnDisplayModels = new List<DisplayModel>() {
                        new DisplayModel("-1", Ac.Mui.Localization.GetString("ListItemNone", "-- None --"))
                    };

                    columnDisplayModels.AddRange(columnConfigs.Select(x => new DisplayModel(x.Item.GUID, x.Item.ConfigurationName)));

                    return this._configurations = columnDisplayModels;
                }

                List<DeserializedObjectFromFile<BeamReinforcementConfig>> beamConfigs = _allBeamConfigs.FindAll(x => x.Item.BType == _rebartHostTypeInfo.Model.BType).ToList();

                List<DisplayModel> beamDisplayModels = new List<DisplayModel>() { 
                    new DisplayModel("-1", Ac.Mui.Localization.GetString("ListItemNone", "-- None --")) 
                };

                beamDisplayModels.AddRange(beamConfigs.Select(x => new DisplayModel(x.Item.GUID, x.Item.ConfigurationName)));

                return this._configurations = beamDisplayModels;
            }

            set
            {
                SetProperty(ref this._configurations, value);
            }
        }
        public DisplayModel Configuration
        {
            get
            {
                // Uses the cached list when present, so it only builds a new one on first access.
                if ((_configurations ?? Configurations).Exists(x => x.Id == this.Model.Configuration?.Id))
                {
                    return this.Model.Configuration = (_configurations ?? Configurations).FirstOrDefault(x => x.Id == this.Model.Configuration.Id);
                }


                // If the stored id is gone, for example "abc" after a BType change that filters it
                // out, this stores and returns the first entry, the "-1" None choice.
                return this.Model.Configuration = (_configurations ?? Configurations).FirstOrDefault();
            }

            set
            {
                SetProperty(ref this.Model.Configuration, value);
            }
        }
        /// <summary>
        /// Configurations is announced before Configuration so the list is rebuilt before the
        /// selection is checked against it.
        /// </summary>
        void RebartHostInfoBTypePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == nameof(RebarHostInfoVM.BType))
            {
                OnPropertyChanged(nameof(Configurations));

                OnPropertyChanged(nameof(Configuration));
            }
        }
    }
}
