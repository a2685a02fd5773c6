/*
 * Lists one switch per rebar group, grouped for walls, beams and columns, and every switch starts
 * true.
 */
namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;

public class PartialUpdateModel
{
    // Wall rebars
    public bool UpdateAllRebar = true;
    /// <summary>
    /// The wall switches nest by name. External and internal each have vertical and horizontal
    /// parts, and the opening, door, window and perimeter groups each have edge, diagonal and
    /// stirrup parts.
    /// </summary>
    public bool UpdateExternalRebar = true;
    public bool UpdateExternalVerRebar = true;
    public bool UpdateExternalHorRebar = true;
    public bool UpdateInternalRebar = true;
    public bool UpdateInternalVerRebar = true;
    public bool UpdateInternalHorRebar = true;
    public bool UpdateOpeningRebar = true;
    public bool UpdateOpenEdgeRebar = true;
    public bool UpdateOpenDiagRebar = true;
    public bool UpdateOpenStirrups = true;
    public bool UpdateDoorRebar = true;
    public bool UpdateDoorEdgeRebar = true;
    public bool UpdateDoorDiagRebar = true;
    public bool UpdateDoorStirrups = true;
    public bool UpdateWindowRebar = true;
    public bool UpdateWindowEdgeRebar = true;
    public bool UpdateWindowDiagRebar = true;
    public bool UpdateWindowStirrups = true;
    public bool UpdatePerimRebar = true;
    public bool UpdatePerimEdgeRebar = true;
    public bool UpdatePerimDiagRebar = true;
    public bool UpdatePerimStirrups = true;
    public bool UpdatePerimAddRebar = true;
    public bool UpdateLConnectionRebar = true;
    public bool UpdateTConnectionRebar = true;
    public bool UpdateAdditionalRebar = true;
    /// <summary>
    /// UpdateFabricSheet covers fabric sheets rather than single bars.
    /// </summary>
    public bool UpdateFabricSheet = true;

    // Beam rebars
    public bool UpdateAdditionalStirrupRebar = true;
    public bool UpdateMainRebar = true;
    public bool UpdateStirrups = true;
    public bool UpdateSupportRebar = true;

    // Column rebars
    public bool UpdateCorbelRebar = true;
}
