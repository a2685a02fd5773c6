/*
 * Holds the single Step value for main bar length, which has a non-zero default.
 */
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Utilities.AppDomainUtils;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Main
{
    public class WallMainBarLengthSettings
    {
        public double Step = 0.6561679790026247;
    }
}
