/*
 * Two flags that say whether perimeter and opening door rebar are created.
 */
namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common
{
    public class DoorCommonSettings
    {
        public bool CreatePerimeterDoorRebar;
        public bool CreateOpeningDoorRebar;
    }

}
