using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Wpf.Extensions.ObservableCollections;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall
{
    /// <summary>
    /// A legacy block of bar items for one side (edge, diagonal or perimeter bars), kept so older
    /// configuration files still load; ConfigurationUtilities moves its items into the current
    /// settings.
    /// </summary>
    public class CustomConfigBaseBase
    {
        public PositionName Position { get; set; } = PositionName.Undefined;

        public ObservableCollectionEx<CustomItemInConfig> Items { get; set; } = new ObservableCollectionEx<CustomItemInConfig>();
    }
}
