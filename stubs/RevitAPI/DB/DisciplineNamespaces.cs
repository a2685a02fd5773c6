// Stand-in for Revit's API: namespaces of other disciplines that the add-in imports without using a type of them.
// One element class of each is declared so that the namespace exists; none has members.
namespace Autodesk.Revit.DB.Plumbing
{
    public partial class Pipe : Element
    {
        private Pipe() { }
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public partial class Duct : Element
    {
        private Duct() { }
    }
}

namespace Autodesk.Revit.DB.Electrical
{
    public partial class Wire : Element
    {
        private Wire() { }
    }
}

namespace Autodesk.Revit.DB.Structure.StructuralSections
{
    public abstract partial class StructuralSection
    {
    }
}
