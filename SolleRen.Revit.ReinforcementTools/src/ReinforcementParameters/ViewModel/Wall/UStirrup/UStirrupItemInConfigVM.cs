using System;
using System.Collections.Generic;
using System.Linq;
using SolleRen.Common.Model;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup;
using SolleRen.Revit.ReinforcementTools.Services;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.UStirrup
{
    /// <summary>
    /// One U-stirrup entry of an opening, door or window edge.
    /// </summary>
    public class UStirrupItemInConfigVM : ModelWrapperSimple<UStirrupItemInConfig>, IRebarBarType
    {
        private OwnerProperty _owner;
        private bool _isRebarReset;
        private bool _isSelectedInUi;
        private List<DisplayModel> _rebarBarTypes;

        public UStirrupItemInConfigVM(UStirrupItemInConfig model, OwnerProperty owner) : base(model)
        {
            _owner = owner;
            OptionsCollection = new OptionProvider();
        }

        public OptionProvider OptionsCollection { get; }

        public OwnerProperty Owner
        {
            get => _owner;
            set => SetProperty(ref _owner, value);
        }

        public bool IsRebarReset
        {
            get => _isRebarReset;
            set => SetProperty(ref _isRebarReset, value);
        }

        public bool IsSelectedInUi
        {
            get => _isSelectedInUi;
            set => SetProperty(ref _isSelectedInUi, value);
        }

        public List<PositionName> WallEdges { get; } = new List<PositionName> { PositionName.Top, PositionName.Bottom, PositionName.Left, PositionName.Right };

        public List<BarShape> BarShapes { get; } = new List<BarShape> { BarShape.UShape, BarShape.OShape };

        /// <summary>
        /// The stored bar type among the document's, by Id or Name; with no match the first one,
        /// and the entry is flagged as reset (the warning is shown once unless accepted).
        /// </summary>
        public DisplayModel RebarBarType
        {
            get
            {
                _rebarBarTypes ??= OptionsCollection.RebarBarTypes;
                var result = _rebarBarTypes.FirstOrDefault(x => x.Id == Model.RebarBarType?.Id || x.Name == Model.RebarBarType?.Name);
                if (result == null)
                {
                    result = _rebarBarTypes.FirstOrDefault();
                    IsRebarReset = true;
                    if (!MessageGenerator.AcceptAllWarnings)
                    {
                        var warning = MessageGenerator.ShowTypeNoMatchWarning(Owner);
                        warning.Show();
                        MessageGenerator.AcceptAllWarnings = warning.WasVerificationChecked();
                    }
                }

                return result;
            }
            set
            {
                if (value == null)
                {
                    return;
                }

                SetProperty(ref Model.RebarBarType, new PersistModel { Id = value.Id, Name = value.Name });
                IsRebarReset = false;
            }
        }

        /// <summary>
        /// Stirrup/tie hook types, first entry "no hook".
        /// </summary>
        public List<DisplayModel> RebarHookTypes => OptionProvider.GetStirrupTieHookTypes();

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

        public PositionName WallEdge
        {
            get => Model.WallEdge;
            set => SetProperty(ref Model.WallEdge, value);
        }

        public BarShape BarShape
        {
            get => Model.BarShape;
            set => SetProperty(ref Model.BarShape, value);
        }

        public double MinSearchDist
        {
            get => Model.MinSearchDist;
            set => SetProperty(ref Model.MinSearchDist, Math.Abs(value));
        }

        public double MaxSearchDist
        {
            get => Model.MaxSearchDist;
            set => SetProperty(ref Model.MaxSearchDist, Math.Abs(value));
        }

        public double MinLength
        {
            get => Model.MinLength;
            set => SetProperty(ref Model.MinLength, Math.Abs(value));
        }

        public double BarLength
        {
            get => Model.BarLength;
            set => SetProperty(ref Model.BarLength, Math.Abs(value));
        }

        public bool EqualOffsets
        {
            get => Model.EqualOffsets;
            set => SetProperty(ref Model.EqualOffsets, value);
        }

        public double EdgeCover
        {
            get => Model.EdgeCover;
            set => SetProperty(ref Model.EdgeCover, Math.Abs(value));
        }

        public double InteriorCover
        {
            get => Model.InteriorCover;
            set => SetProperty(ref Model.InteriorCover, Math.Abs(value));
        }

        public double ExteriorCover
        {
            get => Model.ExteriorCover;
            set => SetProperty(ref Model.ExteriorCover, Math.Abs(value));
        }

        public LayoutReference LayoutRef
        {
            get => Model.LayoutRef;
            set => SetProperty(ref Model.LayoutRef, value);
        }

        public double Spacing
        {
            get => Model.Spacing;
            set => SetProperty(ref Model.Spacing, Math.Abs(value));
        }

        public double StartOffset
        {
            get => Model.StartOffset;
            set => SetProperty(ref Model.StartOffset, Math.Abs(value));
        }

        public double EndOffset
        {
            get => Model.EndOffset;
            set => SetProperty(ref Model.EndOffset, Math.Abs(value));
        }

        public LayerSideName CoverSide
        {
            get => Model.CoverSide;
            set => SetProperty(ref Model.CoverSide, value);
        }

        public bool CreateOShape
        {
            get => Model.CreateOShape;
            set => SetProperty(ref Model.CreateOShape, value);
        }

        public double WidthForOShape
        {
            get => Model.WidthForOShape;
            set => SetProperty(ref Model.WidthForOShape, Math.Abs(value));
        }

        public int HookPosition
        {
            get => Model.HookPosition;
            set => SetProperty(ref Model.HookPosition, value);
        }
    }
}
