using SolleRen.CommonControls.UI.TreeConfiguration.Classes;
using SolleRen.Repository.Repositories.Implementations;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;

namespace SolleRen.Revit.ReinforcementTools.Forms.ColumnReinforcement
{
    /// <summary>
    /// The column configurations of the column window; the section shape buttons show only the
    /// configurations of one shape, and a new configuration takes that shape.
    /// </summary>
    public class ColumnReinforcementConfigurationManager : ConfigurationManager<ColumnReinforcementConfig>
    {
        private SectionShape _shape = SectionShape.Rect;

        public ColumnReinforcementConfigurationManager(ConfigurationRepository<ColumnReinforcementConfig> repository) : base(repository)
        {
        }

        public void SetFilter(SectionShape shape)
        {
            _shape = shape;
            SetFilter(config => config.BType == shape);
        }

        public override object CreateNew(string name)
        {
            var configuration = (ColumnReinforcementConfig)base.CreateNew(name);
            configuration.BType = _shape;
            return configuration;
        }
    }
}
