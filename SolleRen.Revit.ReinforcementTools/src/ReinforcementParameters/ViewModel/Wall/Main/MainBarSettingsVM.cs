using System;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Main;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Common;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Main
{
    /// <summary>
    /// The vertical or the horizontal bars of one wall layer: the bar, the spacing and the end
    /// distances.
    /// </summary>
    public class MainBarSettingsVM : ModelWrapperSimple<MainBarSettings>
    {
        public MainBarSettingsVM(MainBarSettings model, OwnerProperty owner) : base(model)
        {
            RebarBar = new RebarBarSettingsVM(model.RebarBar, owner);
        }

        public RebarBarSettingsVM RebarBar { get; }

        public bool CreateRebar
        {
            get => Model.CreateRebar;
            set => SetProperty(ref Model.CreateRebar, value);
        }

        public double Step
        {
            get => Model.MainBarLength.Step;
            set => SetProperty(ref Model.MainBarLength.Step, Math.Abs(value));
        }

        public DistanceOption DistOption
        {
            get => Model.MainBarCover.DistOption;
            set => SetProperty(ref Model.MainBarCover.DistOption, value);
        }

        public double EndOffset1
        {
            get => Model.MainBarCover.EndOffset1;
            set => SetProperty(ref Model.MainBarCover.EndOffset1, Math.Abs(value));
        }

        public double EndOffset2
        {
            get => Model.MainBarCover.EndOffset2;
            set => SetProperty(ref Model.MainBarCover.EndOffset2, Math.Abs(value));
        }

        public double DistanceFromEdge
        {
            get => Model.MainBarCover.DistanceFromEdge;
            set => SetProperty(ref Model.MainBarCover.DistanceFromEdge, Math.Abs(value));
        }
    }
}
