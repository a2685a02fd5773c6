/*
 * Holds the four beam face covers, each starting at the same default value.
 */
namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;

public class BeamCover
{
    public double Top = 0.0656167979;
    public double Bottom = 0.0656167979;
    public double Left = 0.0656167979;
    public double Right = 0.0656167979;
}
