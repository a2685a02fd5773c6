/*
 * Holds the settings for a preview item, such as bar length, anchorage, L-shape leg, covers and
 * opening side, and raises a change notification on each assignment. Owner and IsRebarReset are
 * marked XmlIgnore, so XmlSerializer leaves them out. Reading RebarBarType checks the stored type
 * against OptionProvider's current list. If nothing matches, it falls back to the first entry,
 * sets IsRebarReset, and may show a warning dialog built for the owner. The default constructor
 * seeds a placeholder bar type, while the copy constructor relies on ReflectionUtils.CloneObject
 * instead.
 */
using System.Linq;
using System.Xml.Serialization;

using Autodesk.Revit.UI;

using SolleRen.Common.Model;
using SolleRen.Revit.FramingExtensions4D.Classes.Joins.CustomFramingJoins.ViewModel;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Services;
using SolleRen.Utilities;

using Ac.Mui;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid
{
    public class ItemInConfigPreviewVM : ItemInJoinVm, IRebarBarType
    {
        #region Fields

        /// <summary>
        /// The owner is passed to MessageGenerator so the mismatch warning is built for it.
        /// </summary>
        private OwnerProperty _owner;
        private DisplayModel _rebarBarType;
        private bool _isRebarReset = false;
        /// <summary>
        /// These initializers run before either constructor body, so they also apply to copies
        /// before CloneObject runs.
        /// </summary>
        private double _barLength = 3.2808398950131235;
        private double _anchorageLength = 1.968503937007874;
        private double _LShapeLegLength = 1.9553805774278215;
        private bool _bendBarsAtEdge = true;
        private double _edgeCover = 0.12467191601049868;
        private double _interiorCover = 0.19685039370078738;
        private double _exteriorCover = 0.19685039370078738;
        private double _endCover = 0.09842519685039369;
        private PositionName _openingSide = PositionName.Top;
        private bool _isWallReinforcementInConfigPreview = true;

        #endregion Fields

        // Constructors

        public ItemInConfigPreviewVM()
        {
            // Only the bar type needs seeding here, because every other field has an initializer.
            LoadDefaults();
        }

        public ItemInConfigPreviewVM(ItemInConfigPreviewVM from)
        {
            // LoadDefaults is not called here. The values come from whatever CloneObject copies
            // from the source.
            ReflectionUtils.CloneObject(this, from);
        }

        // Properties

        public double BarLength
        {
            get
            {
                return _barLength;
            }
            set
            {
                // The notification fires even when the value is unchanged. All the simple
                // properties below follow this pattern.
                _barLength = value;
                OnPropertyChanged(nameof(BarLength));

            }
        }

        public double AnchorageLength
        {
            get
            {
                return _anchorageLength;
            }
            set
            {
                _anchorageLength = value;
                OnPropertyChanged(nameof(AnchorageLength));

            }
        }

        public double LShapeLegLength
        {
            get
            {
                return _LShapeLegLength;
            }
            set
            {
                _LShapeLegLength = value;
                OnPropertyChanged(nameof(LShapeLegLength));

            }
        }

        public bool BendBarsAtEdge
        {
            get
            {
                return _bendBarsAtEdge;
            }
            set
            {
                _bendBarsAtEdge = value;
                OnPropertyChanged(nameof(BendBarsAtEdge));

            }
        }

        public double EdgeCover
        {
            get
            {
                return _edgeCover;
            }
            set
            {
                _edgeCover = value;
                OnPropertyChanged(nameof(EdgeCover));

            }
        }

        public double InteriorCover
        {
            get
            {
                return _interiorCover;
            }
            set
            {
                _interiorCover = value;
                OnPropertyChanged(nameof(InteriorCover));

            }
        }

        public double ExteriorCover
        {
            get
            {
                return _exteriorCover;
            }
            set
            {
                _exteriorCover = value;
                OnPropertyChanged(nameof(ExteriorCover));

            }
        }

        public double EndCover
        {
            get
            {
                return _endCover;
            }
            set
            {
                _endCover = value;
                OnPropertyChanged(nameof(EndCover));

            }
        }

        [XmlIgnore]
        public OwnerProperty Owner
        {
            get { return _owner; }
            set
            {
                _owner = value;
                OnPropertyChanged(nameof(Owner));
            }
        }

        [XmlIgnore]
        public bool IsRebarReset
        {
            get { return _isRebarReset; }
            set
            {
                _isRebarReset = value;
                OnPropertyChanged(nameof(IsRebarReset));
            }
        }

        public DisplayModel RebarBarType
        {
            get
            {
                // The list is fetched and the dialog is built on every read, even when a match is
                // then found.
                var rebarBarTypes = OptionProvider.GetRebarBarTypes();
                TaskDialog message = MessageGenerator.ShowTypeNoMatchWarning(_owner);

                // An option matches when either its Id or its Name equals the stored type's.
                DisplayModel returnValue = rebarBarTypes.FirstOrDefault(x => x.Id == _rebarBarType?.Id || x.Name == _rebarBarType?.Name);

                if (returnValue is null)
                {
                    // _rebarBarType is left unchanged, so each later read repeats this fallback.
                    // An empty list returns null.
                    returnValue = rebarBarTypes.FirstOrDefault();
                    IsRebarReset = true;

                    if (!MessageGenerator.AcceptAllWarnings)
                    {
                        message.Show();
                        // Once the verification box is checked, later fallbacks skip the dialog.
                        MessageGenerator.AcceptAllWarnings = message.WasVerificationChecked();
                    }
                }

                return returnValue;
            }
            set
            {
                // Assigning a value that differs by != clears IsRebarReset. Assigning the same
                // value sets it to true.
                bool isNewValue = _rebarBarType != value;
                _rebarBarType = value;
                OnPropertyChanged(nameof(RebarBarType));
                IsRebarReset = !isNewValue;
            }
        }

        public PositionName OpeningSide
        {
            get => _openingSide;
            set
            {
                _openingSide = value;
                OnPropertyChanged(nameof(OpeningSide));
            }
        }

        // Methods

        private void LoadDefaults()
        {
            // The placeholder uses Id "-1" with a localized "Select from list" name, until a real
            // type is chosen or the getter falls back.
            _rebarBarType = new DisplayModel() { Id = "-1", Name = Localization.GetString("labelSelectFromList", "Select from list") };
        }

        public bool IsWallReinforcementInConfigPreview
        {
            get { return _isWallReinforcementInConfigPreview; }
            set
            {
                _isWallReinforcementInConfigPreview = value;
                OnPropertyChanged(nameof(IsWallReinforcementInConfigPreview));
            }
        }
    }
}
