// Stand-in for Revit's API: the kind (basic, curtain, stacked) and the function (exterior, interior...) of wall types.
namespace Autodesk.Revit.DB
{
    public enum WallKind
    {
        Unknown = -1,
        Basic = 0,
        Curtain = 1,
        Stacked = 2
    }

    public enum WallFunction
    {
        Interior = 0,
        Exterior = 1,
        Foundation = 2,
        Retaining = 3,
        Soffit = 4,
        Coreshaft = 5
    }

    public partial class WallType
    {
        private WallKind? _kind;
        private WallFunction _function = WallFunction.Exterior;

        /// <summary>A type without layers is a curtain wall type, one with layers a basic wall type, unless the stand-in's builder set another kind.</summary>
        public WallKind Kind
        {
            get => _kind ?? (GetCompoundStructure() == null ? WallKind.Curtain : WallKind.Basic);
            internal set => _kind = value;
        }

        public WallFunction Function
        {
            get => _function;
            set
            {
                Document?.EnsureModifiable();
                _function = value;
            }
        }
    }
}
