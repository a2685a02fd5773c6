/*
 * Wraps the four-sided edge settings of an opening. Each side's model settings get their own
 * OneSideEdgeSettingsVM, tagged with the matching opening-side owner. NotAsTop and NotAsLeft read
 * and write the model's fields directly. The four section titles are filled once from localized
 * strings when the object is built.
 */
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Edge
{
    public class OpeningEdgeSettingsVM : ModelWrapperSimple<Model.Wall.Common.MultipleSidesSettings<Model.Wall.Edge.EdgeItemInConfig>>
    {
        public OpeningEdgeSettingsVM(Model.Wall.Common.MultipleSidesSettings<Model.Wall.Edge.EdgeItemInConfig> model) : base(model)
        {
            TopSettings = new OneSideEdgeSettingsVM(model.TopSettings, OwnerProperty.OpeningTopEdgeBar);
            BottomSettings = new OneSideEdgeSettingsVM(model.BottomSettings, OwnerProperty.OpeningBottomEdgeBar);
            LeftSettings = new OneSideEdgeSettingsVM(model.LeftSettings, OwnerProperty.OpeningLeftEdgeBar);
            RightSettings = new OneSideEdgeSettingsVM(model.RightSettings, OwnerProperty.OpeningRightEdgeBar);

            // The titles are set here, before any binding can read them; their private setters
            // raise no change notice.
            LoadViewModel();
        }

        public OneSideEdgeSettingsVM TopSettings { get; set; }
        public OneSideEdgeSettingsVM BottomSettings { get; set; }
        public OneSideEdgeSettingsVM LeftSettings { get; set; }
        public OneSideEdgeSettingsVM RightSettings { get; set; }

        public bool NotAsTop
        {
            get => Model.NotAsTop;
            // SetProperty takes Model.NotAsTop by ref, so the value is written straight into the
            // model field and needs no separate copy-back.
            set => SetProperty(ref Model.NotAsTop, value);
        }

        public bool NotAsLeft
        {
            get => Model.NotAsLeft;
            // Follows the same by-ref pattern as NotAsTop, writing Model.NotAsLeft directly.
            set => SetProperty(ref Model.NotAsLeft, value);
        }

        public string OpenTopTitle { get; private set; }
        public string OpenBottomTitle { get; private set; }
        public string OpenLeftTitle { get; private set; }
        public string OpenRightTitle { get; private set; }

        private void LoadViewModel()
        {
            OpenTopTitle = Ac.Mui.Localization.GetString("labelTopEdgeBarConfiguration", "Top Edge Bar Configuration");
            OpenBottomTitle = Ac.Mui.Localization.GetString("labelBottomEdgeBarConfiguration", "Bottom Edge Bar Configuration");
            OpenLeftTitle = Ac.Mui.Localization.GetString("labelLeftEdgeBarConfiguration", "Left Edge Bar Configuration");
            OpenRightTitle = Ac.Mui.Localization.GetString("labelRightEdgeBarConfiguration", "Right Edge Bar Configuration");
        }
    }
}
