using SolleRen.Revit.FramingExtensions4D.Classes.Joins.CustomFramingJoins.Model;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall
{
    /// <summary>
    /// One bar item of a legacy custom block (see CustomConfigBaseBase): the bar definition as it
    /// was set in the preview.
    /// </summary>
    public class CustomItemInConfig
    {
        public ItemInConfigPreviewVM JoinItemDefinition { get; set; }

        public CustomItemInConfig()
        {

        }

        /// <summary>
        /// Takes the item's definition when it is a bar definition; otherwise, and for a null
        /// item, JoinItemDefinition stays null.
        /// </summary>
        public CustomItemInConfig(CustomJoinItemWithType item)
        {
            JoinItemDefinition = item?.JoinItemDefinition as ItemInConfigPreviewVM;
        }
    }
}
