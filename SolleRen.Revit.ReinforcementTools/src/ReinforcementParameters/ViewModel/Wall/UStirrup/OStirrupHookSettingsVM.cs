using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using SolleRen.Common.Model;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.UStirrup
{
    /// <summary>
    /// The hook closing an O-stirrup. RebarStyle is the style of the stirrup bar; it picks the
    /// hook types offered (stirrup/tie hooks or standard hooks).
    /// </summary>
    public class OStirrupHookSettingsVM : ModelWrapperSimple<OStirrupHookSettings>
    {
        private RebarStyle _rebarStyle = RebarStyle.StirrupTie;

        public OStirrupHookSettingsVM(OStirrupHookSettings model) : base(model)
        {
        }

        public RebarStyle RebarStyle
        {
            get => _rebarStyle;
            set
            {
                SetProperty(ref _rebarStyle, value);
                OnPropertyChanged(nameof(RebarHookTypes));
                OnPropertyChanged(nameof(RebarHookType));
            }
        }

        public List<DisplayModel> RebarHookTypes =>
            RebarStyle == RebarStyle.StirrupTie ? OptionProvider.GetStirrupTieHookTypes() : OptionProvider.GetStandardHookTypes();

        public DisplayModel RebarHookType
        {
            get => RebarHookTypes.FirstOrDefault(x => x.Id == Model.RebarHookType?.Id || x.Name == Model.RebarHookType?.Name) ?? RebarHookTypes.FirstOrDefault();
            set
            {
                if (value != null)
                {
                    SetProperty(ref Model.RebarHookType, new PersistModel { Id = value.Id, Name = value.Name });
                }
            }
        }

        public RebarHookOrientation RebarHookOrientation
        {
            get => Model.RebarHookOrientation;
            set => SetProperty(ref Model.RebarHookOrientation, value);
        }

        public int HookPosition
        {
            get => Model.HookPosition;
            set => SetProperty(ref Model.HookPosition, value);
        }
    }
}
