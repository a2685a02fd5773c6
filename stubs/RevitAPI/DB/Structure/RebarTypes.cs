// Stand-in for Revit's API: the element types of reinforcement (bar types, hook types, shapes, covers, end treatments).
// Lengths are in feet (Revit's internal unit).
using System;

namespace Autodesk.Revit.DB.Structure
{
    public partial class RebarBarType : ElementType
    {
        private double _barModelDiameter;
        private double _standardBendDiameter;
        private double _stirrupTieBendDiameter;

        internal RebarBarType(string name, double diameter, double standardBendDiameter, double stirrupTieBendDiameter)
        {
            Name = name;
            BuiltInCategoryOfElement = BuiltInCategory.OST_Rebar;
            _barModelDiameter = diameter;
            _standardBendDiameter = standardBendDiameter;
            _stirrupTieBendDiameter = stirrupTieBendDiameter;
        }

        /// <summary>The diameter the bar is drawn and measured with.</summary>
        public double BarModelDiameter
        {
            get => _barModelDiameter;
            set => Change(ref _barModelDiameter, value);
        }

        public double StandardBendDiameter
        {
            get => _standardBendDiameter;
            set => Change(ref _standardBendDiameter, value);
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
        private RebarStyle _style;

        internal RebarHookType(string name, RebarStyle style)
        {
            Name = name;
            BuiltInCategoryOfElement = BuiltInCategory.OST_Rebar;
            _style = style;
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
    }
}
