using SolleRen.CommonControls.UI.TreeConfiguration.Classes;
using SolleRen.Repository.Repositories.Implementations;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;

namespace SolleRen.Revit.ReinforcementTools.Forms.BeamReinforcement
{
    /// <summary>
    /// The beam configurations of the beam window; the section shape buttons show only the
    /// configurations of one shape.
    /// </summary>
    public class BeamReinforcementConfigurationManager : ConfigurationManager<BeamReinforcementConfig>
    {
        public BeamReinforcementConfigurationManager(ConfigurationRepository<BeamReinforcementConfig> repository) : base(repository)
        {
        }

        public void SetFilter(SectionShape shape)
        {
            SetFilter(config => config.BType == shape);
        }
    }
}
