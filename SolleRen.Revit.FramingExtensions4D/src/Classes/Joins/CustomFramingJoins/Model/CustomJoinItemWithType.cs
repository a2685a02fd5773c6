using SolleRen.Revit.FramingExtensions4D.Classes.Joins.CustomFramingJoins.ViewModel;

namespace SolleRen.Revit.FramingExtensions4D.Classes.Joins.CustomFramingJoins.Model
{
    /// <summary>
    /// An item of a custom join as listed in the join's settings: its definition.
    /// </summary>
    public class CustomJoinItemWithType
    {
        public ItemInJoinVm JoinItemDefinition { get; set; }

        public CustomJoinItemWithType()
        {

        }

        public CustomJoinItemWithType(ItemInJoinVm joinItemDefinition)
        {
            JoinItemDefinition = joinItemDefinition;
        }
    }
}
