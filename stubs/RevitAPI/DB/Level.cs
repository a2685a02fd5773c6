// Stand-in for Revit's API: levels (named elevations that elements are placed on).
namespace Autodesk.Revit.DB
{
    public partial class Level : Element
    {
        internal Level(string name, double elevation)
        {
            Name = name;
            BuiltInCategoryOfElement = BuiltInCategory.OST_Levels;
            DefineParameter(BuiltInParameter.LEVEL_ELEV, StorageType.Double, elevation);
        }

        /// <summary>The elevation above the project base point (feet).</summary>
        public double Elevation
        {
            get => get_Parameter(BuiltInParameter.LEVEL_ELEV).AsDouble();
            set => get_Parameter(BuiltInParameter.LEVEL_ELEV).Set(value);
        }

        /// <summary>The elevation above the project origin; the stand-in's base point is at the origin.</summary>
        public double ProjectElevation => Elevation;
    }
}
