// Stand-in for Revit's API: Autodesk.Revit.Creation. The add-in imports the namespace but makes nothing through it,
// so only the base class of Revit's creation factories is declared (a namespace needs a type to exist).
namespace Autodesk.Revit.Creation
{
    public abstract partial class ItemFactoryBase
    {
    }
}
