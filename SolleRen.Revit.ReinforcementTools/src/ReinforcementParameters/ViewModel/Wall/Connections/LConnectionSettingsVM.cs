/*
 * Builds the view model for an L connection's settings. It gives each of the model's four sides
 * (LOuter, BOuter, LInner and BInner) its own OneSideConnectionSettingsVM, tagged with the
 * matching OwnerProperty so each side's view model knows which side it serves.
 */
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Connections;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Connections
{
    public class LConnectionSettingsVM : ModelWrapperSimple<MultipleLConnectionSettings<LConnectionItemInConfig>>
    {
        public OneSideConnectionSettingsVM LOuter { get; set; }
        public OneSideConnectionSettingsVM BOuter { get; set; }
        public OneSideConnectionSettingsVM LInner { get; set; }
        public OneSideConnectionSettingsVM BInner { get; set; }


        /// <summary>
        /// Each side view model wraps the corresponding side object of the same model that is
        /// passed to the base.
        /// </summary>
        public LConnectionSettingsVM(MultipleLConnectionSettings<LConnectionItemInConfig> model) : base(model) 
        {
            LOuter = new OneSideConnectionSettingsVM(model.LOuter, OwnerProperty.LOuter);
            BOuter = new OneSideConnectionSettingsVM(model.BOuter, OwnerProperty.BOuter);
            LInner = new OneSideConnectionSettingsVM(model.LInner, OwnerProperty.LInner);
            BInner = new OneSideConnectionSettingsVM(model.BInner, OwnerProperty.BInner);
        }
    }
}
