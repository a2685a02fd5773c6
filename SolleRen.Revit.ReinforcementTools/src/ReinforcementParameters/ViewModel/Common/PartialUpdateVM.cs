/*
 * Holds the checkbox state that picks which reinforcement parts a partial update touches, on top
 * of a PartialUpdateModel whose fields the properties read and write by ref. The flags form a
 * tree: UpdateAllRebar sits over eleven group flags, and six of those groups (external, internal,
 * opening, door, window, perimeter) sit over their own child flags. Setting a parent pushes the
 * same value down to its children, and each child setter raises change notifications for its group
 * and for UpdateAllRebar so that bound views re-read them. Parent getters compute their value from
 * their children and write the result back into the model on every read. The main, stirrup,
 * support and corbel flags sit outside the tree, and the visibility properties show or hide UI
 * sections from the current tool type.
 */
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SolleRen.Revit.ReinforcementTools.Services;
using System.Windows;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Common;

/// <summary>
/// The base ModelWrapperSimple supplies Model and SetProperty. Each flag property forwards to the
/// same-named public field on Model, and those must be fields because they are passed by ref.
/// </summary>
public class PartialUpdateVM : ModelWrapperSimple<PartialUpdateModel>
{
    /// <summary>
    /// Visible for both the beam tool and the column tool. The answer is fixed when the instance is
    /// built, because the bool comes from a field initializer, whereas the properties below re-read
    /// ToolType on every get.
    /// </summary>
    public Visibility BeamColumnRebarVisibility => _beamColumnRebarVisible ? Visibility.Visible : Visibility.Collapsed;
    // Kept as a bool: a field of a WPF type would stop the class from loading where WPF is absent.
    private readonly bool _beamColumnRebarVisible = GlobalToolHelper.ToolType == ToolType.BeamReinforcement
        || GlobalToolHelper.ToolType == ToolType.ColumnReinforcement;

    public PartialUpdateVM(PartialUpdateModel model) : base(model)
    {
    }
    #region Wall control Tool
    /// <summary>
    /// Re-reads GlobalToolHelper.ToolType on every get and shows the wall section only for the wall
    /// tool.
    /// </summary>
    public Visibility WallRebarVisibility
    {
        get { return GlobalToolHelper.ToolType == ToolType.WallReinforcement ? Visibility.Visible : Visibility.Collapsed; }
    }
    #endregion

    #region Beam Control Tool
    /// <summary>
    /// Visible only for the beam tool. The column tool collapses it even though
    /// BeamColumnRebarVisibility is visible for both tools.
    /// </summary>
    public Visibility BeamRebarVisibility
    {
        get { return GlobalToolHelper.ToolType == ToolType.BeamReinforcement ? Visibility.Visible : Visibility.Collapsed; }
    }
    #endregion

    #region Column Control Tool
    /// <summary>
    /// Visible only for the column tool, by the same per-get check.
    /// </summary>
    public Visibility ColumnRebarVisibility
    {
        get { return GlobalToolHelper.ToolType == ToolType.ColumnReinforcement ? Visibility.Visible : Visibility.Collapsed; }
    }
    #endregion

    /// <summary>
    /// Master flag: it is true only when all eleven group flags are true.
    /// </summary>
    public bool UpdateAllRebar
    {
        get
        {
            // Each group getter called here also rewrites its own model field. Because && stops at
            // the first false group, the groups after it are not evaluated on this read and their
            // model fields keep what was stored last. Example: with UpdateInternalHorRebar false,
            // UpdateExternalRebar is read, UpdateInternalRebar returns false, and
            // UpdateOpeningRebar onward are skipped.
            if (UpdateExternalRebar &&
                UpdateInternalRebar &&
                UpdateOpeningRebar &&
                UpdateDoorRebar &&
                UpdateWindowRebar &&
                UpdatePerimRebar &&
                UpdateLConnectionRebar &&
                UpdateTConnectionRebar &&
                UpdateAdditionalRebar &&
                UpdateFabricSheet &&
                UpdateAdditionalStirrupRebar)
            {
                // The assignment caches the computed answer in the model, so the model field
                // follows the children even though nothing set it directly.
                return Model.UpdateAllRebar = true;
            }
            else
            {
                return Model.UpdateAllRebar = false;
            }
        }
        set
        {
            // Each group assignment runs that group's setter, which in turn sets its children. One
            // toggle here therefore updates the whole tree and raises many notifications for this
            // same property along the way.
            if (value)
            {
                UpdateExternalRebar = true;
                UpdateInternalRebar = true;
                UpdateOpeningRebar = true;
                UpdateDoorRebar = true;
                UpdateWindowRebar = true;
                UpdatePerimRebar = true;
                UpdateLConnectionRebar = true;
                UpdateTConnectionRebar = true;
                UpdateAdditionalRebar = true;
                UpdateFabricSheet = true;
                UpdateAdditionalStirrupRebar = true;
            }
            else
            {
                UpdateExternalRebar = false;
                UpdateInternalRebar = false;
                UpdateOpeningRebar = false;
                UpdateDoorRebar = false;
                UpdateWindowRebar = false;
                UpdatePerimRebar = false;
                UpdateLConnectionRebar = false;
                UpdateTConnectionRebar = false;
                UpdateAdditionalRebar = false;
                UpdateFabricSheet = false;
                UpdateAdditionalStirrupRebar = false;
            }
            // Stored last, once every group already holds the new value, so the model field agrees
            // with what the getter would compute.
            _ = SetProperty(ref Model.UpdateAllRebar, value);
        }
    }

    /// <summary>
    /// True only when both the vertical and the horizontal external flags are true; any false child
    /// makes it false.
    /// </summary>
    public bool UpdateExternalRebar
    {
        get
        {
            if (UpdateExternalVerRebar == false || UpdateExternalHorRebar == false)
            {
                return Model.UpdateExternalRebar = false;
            }
            else
            {
                return Model.UpdateExternalRebar = true;
            }
        }
        set
        {
            // Both children take the group value, so checking the group selects both and
            // unchecking clears both, with no mixed state left behind.
            if (value)
            {
                UpdateExternalVerRebar = true;
                UpdateExternalHorRebar = true;
            }
            else
            {
                UpdateExternalVerRebar = false;
                UpdateExternalHorRebar = false;
            }
            _ = SetProperty(ref Model.UpdateExternalRebar, value);
            // A group change also changes the master result, so listeners of UpdateAllRebar are
            // told to re-read it.
            OnPropertyChanged("UpdateAllRebar");
        }
    }
    /// <summary>
    /// Child flag: it reads and writes the model field directly, then announces its parent and the
    /// master flag because both are derived from it. Example: clearing this while the horizontal
    /// flag is true turns UpdateExternalRebar and UpdateAllRebar false on their next read.
    /// </summary>
    public bool UpdateExternalVerRebar
    {
        get { return Model.UpdateExternalVerRebar; }
        set
        {
            _ = SetProperty(ref Model.UpdateExternalVerRebar, value);
            OnPropertyChanged("UpdateExternalRebar");
            OnPropertyChanged("UpdateAllRebar");
        }
    }
    public bool UpdateExternalHorRebar
    {
        get { return Model.UpdateExternalHorRebar; }
        set
        {
            _ = SetProperty(ref Model.UpdateExternalHorRebar, value);
            OnPropertyChanged("UpdateExternalRebar");
            OnPropertyChanged("UpdateAllRebar");
        }
    }
    /// <summary>
    /// Same rule as the external group, applied to the internal vertical and horizontal flags.
    /// </summary>
    public bool UpdateInternalRebar
    {
        get
        {
            if (UpdateInternalVerRebar == false || UpdateInternalHorRebar == false)
            {
                return Model.UpdateInternalRebar = false;
            }
            else
            {
                return Model.UpdateInternalRebar = true;
            }
        }
        set
        {
            if (value)
            {
                UpdateInternalVerRebar = true;
                UpdateInternalHorRebar = true;
            }
            else
            {
                UpdateInternalVerRebar = false;
                UpdateInternalHorRebar = false;
            }
            _ = SetProperty(ref Model.UpdateInternalRebar, value);
            OnPropertyChanged("UpdateAllRebar");
        }
    }
    /// <summary>
    /// Announces both UpdateInternalRebar and UpdateAllRebar, since both depend on this value.
    /// </summary>
    public bool UpdateInternalVerRebar
    {
        get { return Model.UpdateInternalVerRebar; }
        set
        {
            _ = SetProperty(ref Model.UpdateInternalVerRebar, value);
            OnPropertyChanged("UpdateInternalRebar");
            OnPropertyChanged("UpdateAllRebar");
        }
    }
    public bool UpdateInternalHorRebar
    {
        get { return Model.UpdateInternalHorRebar; }
        set
        {
            _ = SetProperty(ref Model.UpdateInternalHorRebar, value);
            OnPropertyChanged("UpdateInternalRebar");
            OnPropertyChanged("UpdateAllRebar");
        }
    }
    /// <summary>
    /// Requires the edge, diagonal and stirrup flags to be true together; one false child of the
    /// three makes the opening group false.
    /// </summary>
    public bool UpdateOpeningRebar
    {
        get
        {
            if (UpdateOpenEdgeRebar == false || UpdateOpenDiagRebar == false || UpdateOpenStirrups == false)
            {
                return Model.UpdateOpeningRebar = false;
            }
            else
            {
                return Model.UpdateOpeningRebar = true;
            }
        }
        set
        {
            if (value)
            {
                UpdateOpenEdgeRebar = true;
                UpdateOpenDiagRebar = true;
                UpdateOpenStirrups = true;
            }
            else
            {
                UpdateOpenEdgeRebar = false;
                UpdateOpenDiagRebar = false;
                UpdateOpenStirrups = false;
            }
            _ = SetProperty(ref Model.UpdateOpeningRebar, value);
            OnPropertyChanged("UpdateAllRebar");
        }
    }
    /// <summary>
    /// Each of the three opening children announces the opening group and the master flag after
    /// storing.
    /// </summary>
    public bool UpdateOpenEdgeRebar
    {
        get { return Model.UpdateOpenEdgeRebar; }
        set
        {
            _ = SetProperty(ref Model.UpdateOpenEdgeRebar, value);
            OnPropertyChanged("UpdateOpeningRebar");
            OnPropertyChanged("UpdateAllRebar");
        }
    }
    public bool UpdateOpenDiagRebar
    {
        get { return Model.UpdateOpenDiagRebar; }
        set
        {
            _ = SetProperty(ref Model.UpdateOpenDiagRebar, value);
            OnPropertyChanged("UpdateOpeningRebar");
            OnPropertyChanged("UpdateAllRebar");
        }
    }
    public bool UpdateOpenStirrups
    {
        get { return Model.UpdateOpenStirrups; }
        set
        {
            _ = SetProperty(ref Model.UpdateOpenStirrups, value);
            OnPropertyChanged("UpdateOpeningRebar");
            OnPropertyChanged("UpdateAllRebar");
        }
    }
    /// <summary>
    /// Door group, with the same three-child rule as the opening group but its own separate model
    /// fields.
    /// </summary>
    public bool UpdateDoorRebar
    {
        get
        {
            if (UpdateDoorEdgeRebar == false || UpdateDoorDiagRebar == false || UpdateDoorStirrups == false)
            {
                return Model.UpdateDoorRebar = false;
            }
            else
            {
                return Model.UpdateDoorRebar = true;
            }
        }
        set
        {
            if (value)
            {
                UpdateDoorEdgeRebar = true;
                UpdateDoorDiagRebar = true;
                UpdateDoorStirrups = true;
            }
            else
            {
                UpdateDoorEdgeRebar = false;
                UpdateDoorDiagRebar = false;
                UpdateDoorStirrups = false;
            }
            _ = SetProperty(ref Model.UpdateDoorRebar, value);
            OnPropertyChanged("UpdateAllRebar");
        }
    }
    public bool UpdateDoorEdgeRebar
    {
        get { return Model.UpdateDoorEdgeRebar; }
        set
        {
            _ = SetProperty(ref Model.UpdateDoorEdgeRebar, value);
            OnPropertyChanged("UpdateDoorRebar");
            OnPropertyChanged("UpdateAllRebar");
        }
    }
    public bool UpdateDoorDiagRebar
    {
        get { return Model.UpdateDoorDiagRebar; }
        set
        {
            _ = SetProperty(ref Model.UpdateDoorDiagRebar, value);
            OnPropertyChanged("UpdateDoorRebar");
            OnPropertyChanged("UpdateAllRebar");
        }
    }
    public bool UpdateDoorStirrups
    {
        get { return Model.UpdateDoorStirrups; }
        set
        {
            _ = SetProperty(ref Model.UpdateDoorStirrups, value);
            OnPropertyChanged("UpdateDoorRebar");
            OnPropertyChanged("UpdateAllRebar");
        }
    }
    /// <summary>
    /// Window group, again three children that must all be true.
    /// </summary>
    public bool UpdateWindowRebar
    {
        get
        {
            if (UpdateWindowEdgeRebar == false || UpdateWindowDiagRebar == false || UpdateWindowStirrups == false)
            {
                return Model.UpdateWindowRebar = false;
            }
            else
            {
                return Model.UpdateWindowRebar = true;
            }
        }
        set
        {
            if (value)
            {
                UpdateWindowEdgeRebar = true;
                UpdateWindowDiagRebar = true;
                UpdateWindowStirrups = true;
            }
            else
            {
                UpdateWindowEdgeRebar = false;
                UpdateWindowDiagRebar = false;
                UpdateWindowStirrups = false;
            }
            _ = SetProperty(ref Model.UpdateWindowRebar, value);
            OnPropertyChanged("UpdateAllRebar");
        }
    }
    public bool UpdateWindowEdgeRebar
    {
        get { return Model.UpdateWindowEdgeRebar; }
        set
        {
            _ = SetProperty(ref Model.UpdateWindowEdgeRebar, value);
            OnPropertyChanged("UpdateWindowRebar");
            OnPropertyChanged("UpdateAllRebar");
        }
    }
    public bool UpdateWindowDiagRebar
    {
        get { return Model.UpdateWindowDiagRebar; }
        set
        {
            _ = SetProperty(ref Model.UpdateWindowDiagRebar, value);
            OnPropertyChanged("UpdateWindowRebar");
            OnPropertyChanged("UpdateAllRebar");
        }
    }
    public bool UpdateWindowStirrups
    {
        get { return Model.UpdateWindowStirrups; }
        set
        {
            _ = SetProperty(ref Model.UpdateWindowStirrups, value);
            OnPropertyChanged("UpdateWindowRebar");
            OnPropertyChanged("UpdateAllRebar");
        }
    }
    /// <summary>
    /// The perimeter group has four children, including the additional-rebar flag, and all four
    /// must be true.
    /// </summary>
    public bool UpdatePerimRebar
    {
        get
        {
            if (!UpdatePerimEdgeRebar || !UpdatePerimDiagRebar || !UpdatePerimStirrups || !UpdatePerimAddRebar)
            {
                return Model.UpdatePerimRebar = false;
            }
            else
            {
                return Model.UpdatePerimRebar = true;
            }
        }
        set
        {
            // Setting the perimeter group writes all four children, each of which raises its own
            // notifications for this group and the master flag.
            if (value)
            {
                UpdatePerimEdgeRebar = true;
                UpdatePerimDiagRebar = true;
                UpdatePerimStirrups = true;
                UpdatePerimAddRebar = true;
            }
            else
            {
                UpdatePerimEdgeRebar = false;
                UpdatePerimDiagRebar = false;
                UpdatePerimStirrups = false;
                UpdatePerimAddRebar = false;
            }
            _ = SetProperty(ref Model.UpdatePerimRebar, value);
            OnPropertyChanged("UpdateAllRebar");
        }
    }
    public bool UpdatePerimEdgeRebar
    {
        get { return Model.UpdatePerimEdgeRebar; }
        set
        {
            _ = SetProperty(ref Model.UpdatePerimEdgeRebar, value);
            OnPropertyChanged("UpdatePerimRebar");
            OnPropertyChanged("UpdateAllRebar");
        }
    }
    public bool UpdatePerimDiagRebar
    {
        get { return Model.UpdatePerimDiagRebar; }
        set
        {
            _ = SetProperty(ref Model.UpdatePerimDiagRebar, value);
            OnPropertyChanged("UpdatePerimRebar");
            OnPropertyChanged("UpdateAllRebar");
        }
    }
    public bool UpdatePerimStirrups
    {
        get { return Model.UpdatePerimStirrups; }
        set
        {
            _ = SetProperty(ref Model.UpdatePerimStirrups, value);
            OnPropertyChanged("UpdatePerimRebar");
            OnPropertyChanged("UpdateAllRebar");
        }
    }
    public bool UpdatePerimAddRebar
    {
        get { return Model.UpdatePerimAddRebar; }
        set
        {
            _ = SetProperty(ref Model.UpdatePerimAddRebar, value);
            OnPropertyChanged("UpdatePerimRebar");
            OnPropertyChanged("UpdateAllRebar");
        }
    }
    /// <summary>
    /// Leaf group with no children: it stores directly, and only the master flag depends on it, so
    /// it announces UpdateAllRebar alone.
    /// </summary>
    public bool UpdateLConnectionRebar
    {
        get { return Model.UpdateLConnectionRebar; }
        set
        {
            _ = SetProperty(ref Model.UpdateLConnectionRebar, value);
            OnPropertyChanged("UpdateAllRebar");
        }
    }
    public bool UpdateTConnectionRebar
    {
        get { return Model.UpdateTConnectionRebar; }
        set
        {
            _ = SetProperty(ref Model.UpdateTConnectionRebar, value);
            OnPropertyChanged("UpdateAllRebar");
        }
    }
    public bool UpdateAdditionalRebar
    {
        get { return Model.UpdateAdditionalRebar; }
        set
        {
            _ = SetProperty(ref Model.UpdateAdditionalRebar, value);
            OnPropertyChanged("UpdateAllRebar");
        }
    }
    /// <summary>
    /// Leaf group like the connection flags, counted in UpdateAllRebar.
    /// </summary>
    public bool UpdateFabricSheet
    {
        get { return Model.UpdateFabricSheet; }
        set
        {
            _ = SetProperty(ref Model.UpdateFabricSheet, value);
            OnPropertyChanged("UpdateAllRebar");
        }
    }
    public bool UpdateAdditionalStirrupRebar
    {
        get { return Model.UpdateAdditionalStirrupRebar; }
        set
        {
            _ = SetProperty(ref Model.UpdateAdditionalStirrupRebar, value);
            OnPropertyChanged("UpdateAllRebar");
        }
    }
    /// <summary>
    /// Outside the tree: it is not counted in UpdateAllRebar and no other property sets it, so it
    /// raises no further notifications.
    /// </summary>
    public bool UpdateMainRebar
    {
        get { return Model.UpdateMainRebar; }
        set { _ = SetProperty(ref Model.UpdateMainRebar, value); }
    }
    public bool UpdateStirrups
    {
        get { return Model.UpdateStirrups; }
        set { _ = SetProperty(ref Model.UpdateStirrups, value); }
    }
    public bool UpdateSupportRebar
    {
        get { return Model.UpdateSupportRebar; }
        set { _ = SetProperty(ref Model.UpdateSupportRebar, value); }
    }
    /// <summary>
    /// Independent like the other three flags above; toggling UpdateAllRebar leaves it unchanged.
    /// </summary>
    public bool UpdateCorbelRebar
    {
        get { return Model.UpdateCorbelRebar; }
        set { _ = SetProperty(ref Model.UpdateCorbelRebar, value); }
    }
}
