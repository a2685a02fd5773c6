using System;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Common;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.UStirrup
{
    /// <summary>
    /// The U-stirrups along one direction of the wall perimeter: bar, O-stirrup hook, lengths and
    /// covers.
    /// </summary>
    public class OneSideUStirrupSettingsVM : ModelWrapperSimple<OneSideUStirrupSettings>
    {
        public OneSideUStirrupSettingsVM(OneSideUStirrupSettings model, OwnerProperty owner) : base(model)
        {
            RebarBar = new RebarBarSettingsVM(model.RebarBar, owner);
            OStirrupHook = new OStirrupHookSettingsVM(model.OStirrupHook);
        }

        public RebarBarSettingsVM RebarBar { get; }

        public OStirrupHookSettingsVM OStirrupHook { get; }

        public bool CreateUStirrups
        {
            get => Model.CreateUStirrups;
            set => SetProperty(ref Model.CreateUStirrups, value);
        }

        public double ASegmentLength
        {
            get => Model.UStirrupLength.ASegmentLength;
            set => SetProperty(ref Model.UStirrupLength.ASegmentLength, Math.Abs(value));
        }

        public double Step
        {
            get => Model.UStirrupLength.Step;
            set => SetProperty(ref Model.UStirrupLength.Step, Math.Abs(value));
        }

        public DistanceOption DistOption
        {
            get => Model.UStirrupLength.DistOption;
            set => SetProperty(ref Model.UStirrupLength.DistOption, value);
        }

        public double DistanceFromEdge
        {
            get => Model.UStirrupLength.DistanceFromEdge;
            set => SetProperty(ref Model.UStirrupLength.DistanceFromEdge, Math.Abs(value));
        }

        public double EdgeCover
        {
            get => Model.UStirrupCover.EdgeCover;
            set => SetProperty(ref Model.UStirrupCover.EdgeCover, Math.Abs(value));
        }

        public double EdgeCover2
        {
            get => Model.UStirrupCover.EdgeCover2;
            set => SetProperty(ref Model.UStirrupCover.EdgeCover2, Math.Abs(value));
        }

        public double ExternalCover
        {
            get => Model.UStirrupCover.ExternalCover;
            set => SetProperty(ref Model.UStirrupCover.ExternalCover, Math.Abs(value));
        }

        public double InternalCover
        {
            get => Model.UStirrupCover.InternalCover;
            set => SetProperty(ref Model.UStirrupCover.InternalCover, Math.Abs(value));
        }

        public LayerSideName CoverSide
        {
            get => Model.UStirrupCover.CoverSide;
            set => SetProperty(ref Model.UStirrupCover.CoverSide, value);
        }
    }
}
