// Stand-in for Revit's API: the element types of reinforcement (bar types, hook types, shapes, covers, end treatments).
// Lengths are in feet (Revit's internal unit).
using System;

namespace Autodesk.Revit.DB.Structure
{
    public partial class RebarBarType : ElementType
    {
        private double _barModelDiameter;
        private double _barNominalDiameter;
        private double _standardBendDiameter;
        private double _standardHookBendDiameter;
        private double _stirrupTieBendDiameter;

        internal RebarBarType(string name, double diameter, double standardBendDiameter, double standardHookBendDiameter, double stirrupTieBendDiameter)
        {
            Name = name;
            BuiltInCategoryOfElement = BuiltInCategory.OST_Rebar;
            _barModelDiameter = diameter;
            _barNominalDiameter = diameter;
            _standardBendDiameter = standardBendDiameter;
            _standardHookBendDiameter = standardHookBendDiameter;
            _stirrupTieBendDiameter = stirrupTieBendDiameter;
        }

        /// <summary>The diameter the bar is drawn and measured with.</summary>
        public double BarModelDiameter
        {
            get => _barModelDiameter;
            set => Change(ref _barModelDiameter, value);
        }

        public double BarNominalDiameter
        {
            get => _barNominalDiameter;
            set => Change(ref _barNominalDiameter, value);
        }

        public double StandardBendDiameter
        {
            get => _standardBendDiameter;
            set => Change(ref _standardBendDiameter, value);
        }

        public double StandardHookBendDiameter
        {
            get => _standardHookBendDiameter;
            set => Change(ref _standardHookBendDiameter, value);
        }

        public double StirrupTieBendDiameter
        {
            get => _stirrupTieBendDiameter;
            set => Change(ref _stirrupTieBendDiameter, value);
        }

        private void Change(ref double field, double value)
        {
            if (value <= 0) throw new ArgumentOutOfRangeException(nameof(value), "A diameter must be positive.");
            Document?.EnsureModifiable();
            field = value;
        }
    }

    public partial class RebarHookType : ElementType
    {
        private double _hookAngle;
        private RebarStyle _style;
        private double _straightLineMultiplier;

        internal RebarHookType(string name, double hookAngle, RebarStyle style, double straightLineMultiplier)
        {
            Name = name;
            BuiltInCategoryOfElement = BuiltInCategory.OST_Rebar;
            _hookAngle = hookAngle;
            _style = style;
            _straightLineMultiplier = straightLineMultiplier;
        }

        /// <summary>The hook's bend angle (radians).</summary>
        public double HookAngle
        {
            get => _hookAngle;
            set
            {
                Document?.EnsureModifiable();
                _hookAngle = value;
            }
        }

        /// <summary>The bars this hook is meant for.</summary>
        public RebarStyle Style
        {
            get => _style;
            set
            {
                Document?.EnsureModifiable();
                _style = value;
            }
        }

        /// <summary>The hook's straight extension, as a multiple of the bar diameter.</summary>
        public double StraightLineMultiplier
        {
            get => _straightLineMultiplier;
            set
            {
                Document?.EnsureModifiable();
                _straightLineMultiplier = value;
            }
        }
    }

    /// <summary>
    /// A rebar shape. The stand-in describes a shape by its style, hooks and the run of its segments (a signature), so
    /// that bars of the same form share it, as Rebar.CreateFromCurves does with "use existing shape".
    /// </summary>
    public partial class RebarShape : ElementType
    {
        private RebarStyle _rebarStyle;
        private string _signature;

        internal RebarShape(string name, RebarStyle rebarStyle, string signature)
        {
            Name = name;
            BuiltInCategoryOfElement = BuiltInCategory.OST_RebarShape;
            _rebarStyle = rebarStyle;
            _signature = signature;
        }

        public RebarStyle RebarStyle => _rebarStyle;

        /// <summary>Stand-in: the form of the shape (null for a shape the builder loaded, whose form the stand-in does not know).</summary>
        internal string Signature => _signature;
    }

    public partial class RebarCoverType : ElementType
    {
        private double _coverDistance;

        internal RebarCoverType(string name, double coverDistance)
        {
            Name = name;
            _coverDistance = coverDistance;
        }

        public double CoverDistance
        {
            get => _coverDistance;
            set
            {
                Document?.EnsureModifiable();
                _coverDistance = value;
            }
        }
    }

    public partial class EndTreatmentType : ElementType
    {
        private string _endTreatment;

        internal EndTreatmentType(string name, string endTreatment)
        {
            Name = name;
            _endTreatment = endTreatment;
        }

        public string EndTreatment
        {
            get => _endTreatment;
            set
            {
                Document?.EnsureModifiable();
                _endTreatment = value;
            }
        }
    }
}
