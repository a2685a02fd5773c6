/*
 * Column covers reuse the four beam face covers and their defaults unchanged.
 */
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;

public class ColumnCover : BeamCover { }
