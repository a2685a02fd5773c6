// Stand-in for Revit's API: views (elements that show the model; the stand-in keeps their basic settings).
namespace Autodesk.Revit.DB
{
    public enum ViewType
    {
        Undefined = 0,
        FloorPlan = 1,
        EngineeringPlan = 115,
        AreaPlan = 116,
        CeilingPlan = 2,
        Elevation = 3,
        Section = 117,
        Detail = 118,
        ThreeD = 4,
        Schedule = 5,
        DrawingSheet = 6,
        ProjectBrowser = 7,
        Report = 8,
        DraftingView = 10,
        Legend = 11,
        SystemBrowser = 12,
        CostReport = 244,
        LoadsReport = 245,
        PresureLossReport = 246,
        ColumnSchedule = 122,
        PanelSchedule = 123,
        Walkthrough = 124,
        Rendering = 125,
        SystemsAnalysisReport = 126,
        Internal = 214,
    }

    public partial class View : Element
    {
        private ViewType _viewType;
        private int _scale = 100;
        private ViewDetailLevel _detailLevel = ViewDetailLevel.Coarse;

        internal View(ViewType viewType, string name)
        {
            _viewType = viewType;
            Name = name;
            BuiltInCategoryOfElement = BuiltInCategory.OST_Views;
        }

        public ViewType ViewType => _viewType;

        public string Title => Name;

        public int Scale
        {
            get => _scale;
            set
            {
                Document?.EnsureModifiable();
                _scale = value;
            }
        }

        public ViewDetailLevel DetailLevel
        {
            get => _detailLevel;
            set
            {
                Document?.EnsureModifiable();
                _detailLevel = value;
            }
        }
    }

    public partial class View3D : View
    {
        internal View3D(string name) : base(ViewType.ThreeD, name) { }
    }
}
