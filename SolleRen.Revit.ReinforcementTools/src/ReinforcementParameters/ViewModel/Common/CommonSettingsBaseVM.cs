using System.Windows;
using SolleRen.Revit.ReinforcementTools.ConfigUtilities;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SolleRen.Wpf.Extensions.ObservableCollections;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Common
{
    /// <summary>
    /// Base class for insert ViewModel flags
    /// </summary>
    public class CommonSettingsBaseVM : ModelWrapperSimple<CommonSettingsBase>
    {
        /// <summary>
        /// Min cover starts hidden. The other visibility fields start at the Visibility default,
        /// which is Visible.
        /// </summary>
        private Visibility _minCoverVisibility = Visibility.Collapsed;

        private Visibility _minBarLengthVisibility;
        private Visibility _minDistVisibility;
        private Visibility _isSolidVisibility;
        public CommonSettingsBaseVM(CommonSettingsBase model, OwnerProperty owner) : base(model)
        {
            // The owner is fixed at construction; it has no setter and cannot change afterwards.
            Owner = owner;
            OptionsCollection = new OptionProvider();
        }

        #region Props
        public OwnerProperty Owner { get; }

        /// <summary>
        /// Option Provider
        /// </summary>
        public OptionProvider OptionsCollection { get; }

        /// <summary>
        /// Specifies the visibility for the minimum cover elements in the UI.
        /// </summary>
        public Visibility MinCoverVisibility
        {
            get => _minCoverVisibility;
            set => SetProperty(ref _minCoverVisibility, value);
        }

        /// <summary>
        /// Specifies the visibility for the minimum bar length elements in the UI.
        /// </summary>
        public Visibility MinBarLengthVisibility
        {
            get => _minBarLengthVisibility;
            set => SetProperty(ref _minBarLengthVisibility, value);
        }

        /// <summary>
        /// Specifies the visibility for the minimum distance elements in the UI.
        /// </summary>
        public Visibility MinDistVisibility
        {
            get => _minDistVisibility;
            set => SetProperty(ref _minDistVisibility, value);
        }

        /// <summary>
        /// Specifies the visibility for whether is solid state elements in the UI.
        /// </summary>
        public Visibility IsSolidVisibility
        {
            get
            {
                // This always returns Collapsed, so the solid option stays hidden whatever value
                // the field held before.
                _isSolidVisibility = Visibility.Collapsed;
                return _isSolidVisibility;
            }
        }

        /// <summary>
        /// Specifies whether the solid element should be shown in the view.
        /// </summary>
        public bool IsSolidInView
        {
            get => Model.IsSolidInView;
            // The value is written straight into the model's field, so the model holds the change
            // as soon as the property notifies.
            set => SetProperty(ref Model.IsSolidInView, value);
        }

        /// <summary>
        /// Determines if the element must be outside of this view
        /// </summary>
        public bool IsUnobscured
        {
            get => Model.IsUnobscured;
            set => SetProperty(ref Model.IsUnobscured, value);
        }

        /// <summary>
        /// Indicates if the whole element should be considered or just the part visible in the View 
        /// </summary>
        public bool RemoveInserts
        {
            get => Model.RemoveInserts;
            set => SetProperty(ref Model.RemoveInserts, value);
        }

        /// <summary>
        /// Partition name or number
        /// Invoked when the user chooses an element from the combo box
        /// </summary>
        public string Partition
        {
            get => Model.Partition;
            set => SetProperty(ref Model.Partition, value);
        }

        /// <summary>
        /// Partition name or number
        /// Invoked when the user wants to enter a new element in TextBox
        /// </summary>
        public string NewPartition
        {
            get => Partition;
            set
            {
                // Null or empty text is ignored, so clearing the text box keeps the previous
                // partition. This path never sets the partition to empty.
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }
                // Setting Partition here raises its own change notification, so a combo box bound
                // to Partition also shows text typed into the box.
                Partition = value;
            }
        }

        #endregion
    }
}
