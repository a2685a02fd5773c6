/*
 * Holds top cripple settings for joined openings, adding a start offset and a flag for placing top
 * cripples by a virtual header, and can be built from ordinary top cripple settings.
 */
using SolleRen.Revit.FramingExtensions4D.Classes.DataClasses.Opening.OpeningModel.Configurations;
using SolleRen.Utilities;
using TopCrippleSettings = SolleRen.Revit.FramingExtensions4D.Classes.DataClasses.Opening.OpeningModel.Configurations.TopCrippleSettings;

namespace SolleRen.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig.OpeningModel.JoinedOpening
{
    public class JoinedCrippleSettings : TopCrippleSettings
    {
        public double StartOffset { get; set; }

        public bool TopCripplesPlacingByVirtualHeader { get; set; }

        public JoinedCrippleSettings()
        {
        }

        //конвертируем обычные параметры (которые использовались для всех проемов) в параметры соединенных проемов
        public JoinedCrippleSettings(TopCrippleSettings settings)
        {
            // This constructor does not set StartOffset or TopCripplesPlacingByVirtualHeader
            // itself, so unless the helper call assigns them they stay at 0 and false.
            settings.CopyBaseClassValuesToDerivedClass(this);
        }
    }
}
