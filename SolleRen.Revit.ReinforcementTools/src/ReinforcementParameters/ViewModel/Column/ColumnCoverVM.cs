/*
 * Exposes a column's cover distances (top, bottom, left, right) for two-way binding. Each setter
 * writes straight into the matching field of ColumnCover through ref. The section shape read from
 * the parent ColumnReinforcementConfigVM decides which explanation image is shown, whether the
 * cover inputs are visible, and which label the top edge gets. These values are computed on each
 * read, so a change of shape is only reflected after the view reads them again.
 */
using System.Text;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
using System.Windows;
using SolleRen.Revit.ReinforcementTools.Events;
using SolleRen.Revit.ReinforcementTools.Services;
using SolleRen.Wpf.Extensions.Base;
using Ac.Mui;
using Localization = Ac.Mui.Localization;
using SolleRen.Revit.ReinforcementTools.ConfigUtilities;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Column
{
    public class ColumnCoverVM : ModelWrapperSimple<ColumnCover>
    {
        public string LabelBot { get; } = Localization.GetString("labelFront", "Front");
        private string _image;
        private ColumnReinforcementConfigVM _config;
        /// <summary>
        /// The config is kept as a reference so that every shape-dependent getter reads its current
        /// BType rather than a value captured here.
        /// </summary>
        public ColumnCoverVM(ColumnCover model, ColumnReinforcementConfigVM config) : base(model)
        {
            _config = config;
        }
        public Visibility CoverVisibility
        {
            get
            {
                // Hidden only when the current tool is column reinforcement and the section is
                // Round. For any other tool, the inputs stay visible even for a Round section.
                if (GlobalToolHelper.ToolType != ToolType.ColumnReinforcement || _config.BType != SectionShape.Round)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Hidden;
                }
            }
        }
        public string Image
        {
            get
            {
                // Picks a localized image for the Rect, LRight and TInvertSym shapes by joining
                // the image base path with a localized file name.
                if (_config.BType == SectionShape.Rect)
                {
                    _image = LocalizedResourcePathProvider.GetImagePathBase()
                        + LocalizedResourcePathProvider.GetLocalizedFileName("CR_rect_cover.png");
                }
                else if (_config.BType == SectionShape.LRight)
                {
                    _image = LocalizedResourcePathProvider.GetImagePathBase()
                        + LocalizedResourcePathProvider.GetLocalizedFileName("BR_L cover expl_285x325.png");
                }
                else if (_config.BType == SectionShape.TInvertSym)
                {
                    _image = LocalizedResourcePathProvider.GetImagePathBase()
                        + LocalizedResourcePathProvider.GetLocalizedFileName("BR_IT_cover expl_285x325.png");
                }
                else
                {
                    // Every other shape, Round included, gets the marker "-1" instead of a path.
                    _image = "-1";
                }
                return _image;
            }
        }
        public double Top
        {
            get
            {
                return Model.Top;
            }
            set
            {
                // Passing the model's field by ref lets SetProperty update the ColumnCover
                // directly, so no separate copy back to the model is needed.
                SetProperty(ref Model.Top, value);
            }
        }
        public double Bottom
        {
            get
            {
                return Model.Bottom;
            }
            set
            {
                SetProperty(ref Model.Bottom, value);
            }
        }
        public double Left
        {
            get
            {
                return Model.Left;
            }
            set
            {
                SetProperty(ref Model.Left, value);
            }
        }
        public double Right
        {
            get
            {
                return Model.Right;
            }
            set
            {
                SetProperty(ref Model.Right, value);
            }
        }

        public string LabelTop
        {
            get
            {
                // A non-Round section labels this edge "Back". A Round section uses "Side", with
                // the English fallbacks given here.
                if (_config.BType != SectionShape.Round)
                {
                    return Localization.GetString("labelBack", "Back");
                }
                else
                {
                    return Localization.GetString("labelSide", "Side");
                }
            }
        }
    }
}
