/*
 * Builds the column reinforcement view-model tree from one ColumnReinforcementConfig. Each child
 * gets its matching part of the model, and covers, main bars and stirrups also get a reference
 * back to this parent, whose section shape they read.
 */
#region

using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;

#endregion

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Column
{
    public class ColumnReinforcementConfigVM : ModelWrapperSimple<ColumnReinforcementConfig>
    {
        public ColumnCoverVM Covers { get; set; }
        public ColumnMainBarConfigVM MainBarConfig { get; set; }
        public ColumnStirrupBarConfigVM StirrupBarConfig { get; set; }
        public ColumnCorbelBarConfigVM CorbelBarConfig { get; set; }

        public ColumnReinforcementConfigVM(ColumnReinforcementConfig model) : base(model)
        {
            Covers = new ColumnCoverVM(model.Covers, this);
            MainBarConfig = new ColumnMainBarConfigVM(model.MainBarConfig, this);
            // MainBarConfig must already exist here, because the stirrup view model keeps this
            // reference and hands it to every item it creates.
            StirrupBarConfig = new ColumnStirrupBarConfigVM(model.StirrupBarConfig, MainBarConfig, this);
            CorbelBarConfig = new ColumnCorbelBarConfigVM(model.CorbelBarConfig);
        }

        public SectionShape BType
        {
            get { return Model.BType; }
            set { SetProperty(ref Model.BType, value); }
        }
    }
}
