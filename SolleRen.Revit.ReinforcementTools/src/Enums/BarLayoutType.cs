namespace SolleRen.Revit.ReinforcementTools.Enums;

/// <summary>
/// Layout of stirrups along a member.
/// </summary>
public enum BarLayoutType
{
    OneBar,
    OneStep,
    ThreeSteps
}
