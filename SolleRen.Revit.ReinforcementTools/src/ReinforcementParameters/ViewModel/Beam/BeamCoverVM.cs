using System.Windows;
using SolleRen.Revit.ReinforcementTools.Services;
using SolleRen.Revit.ReinforcementTools.ConfigUtilities;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using Ac.Mui;
using static Ac.Mui.Localization;
using SolleRen.Revit.ReinforcementTools.Enums;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Beam;

/// <summary>
/// Represents the ViewModel for the beam cover settings.
/// </summary>
public class BeamCoverVM : ModelWrapperSimple<BeamCover>
{
    private string _image;

    private BeamReinforcementConfigVM _config;

    public string LabelTop { get; } = GetString("labelTop", "Top");
    public string LabelBot { get; } = GetString("labelBottom", "Bottom");

    /// <summary>
    /// Initializes a new instance of the <see cref="BeamCoverVM"/> class.
    /// </summary>
    /// <param name="model">The beam cover model.</param>
    /// <param name="config">The beam reinforcement configuration viewmodel.</param>
    public BeamCoverVM(BeamCover model, BeamReinforcementConfigVM config) : base(model)
    {
        _config = config;
    }

#region UserInterface Elements

    /// <summary>
    /// The cover editor is shown only while the active tool is beam reinforcement.
    /// </summary>
    public Visibility CoverVisibility
    {
        get
        {
            if (GlobalToolHelper.ToolType == ToolType.BeamReinforcement)
                return Visibility.Visible;
            return Visibility.Collapsed;
        }
    }

    /// <summary>
    /// Gets the image path based on the beam section shape.
    /// </summary>
    public string Image
    {
        get
        {
            // Re-evaluated on every read from the parent configuration's section shape, so the
            // picture follows shape changes once the binding is refreshed.
            if (_config.BType == SectionShape.Rect)
            {
                _image = LocalizedResourcePathProvider.GetImagePathBase() + LocalizedResourcePathProvider.GetLocalizedFileName("BR_Rect cover expl_285x325.png");
            }
            else if (_config.BType == SectionShape.LRight)
            {
                _image = LocalizedResourcePathProvider.GetImagePathBase() + LocalizedResourcePathProvider.GetLocalizedFileName("BR_L cover expl_285x325.png");
            }
            else if (_config.BType == SectionShape.TInvertSym)
            {
                _image = LocalizedResourcePathProvider.GetImagePathBase() + LocalizedResourcePathProvider.GetLocalizedFileName("BR_IT_cover expl_285x325.png");
            }
            else
            {
                // Shapes without an explanatory picture get "-1" rather than a path.
                _image = "-1";
            }
            return _image;
        }
    }

#endregion

    /// <summary>
    /// Gets or sets the top value of the beam cover.
    /// </summary>
    public double Top
    {
        // The four cover values are written straight through to the model without range checks, so
        // negative or zero covers are stored as entered.
        get => Model.Top;
        set => SetProperty(ref Model.Top, value);
    }

    /// <summary>
    /// Gets or sets the bottom value of the beam cover.
    /// </summary>
    public double Bottom
    {
        get => Model.Bottom;
        set => SetProperty(ref Model.Bottom, value);
    }

    /// <summary>
    /// Gets or sets the left value of the beam cover.
    /// </summary>
    public double Left
    {
        get => Model.Left;
        set => SetProperty(ref Model.Left, value);
    }

    /// <summary>
    /// Gets or sets the right value of the beam cover.
    /// </summary>
    public double Right
    {
        get => Model.Right;
        set => SetProperty(ref Model.Right, value);
    }
}
