/*
 * Bindable row for one view position in the dimensioning settings. It stores whether to create
 * dimensions there and whether to join dimensions between positions, and it shows a localized
 * caption.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Ac.Mui;
using SolleRen.Revit.FramingDimensioning.BusinessLogic.Model.ConfigurationTypes;
using SolleRen.Revit.FramingExtensions4D.Annotations;

namespace SolleRen.Revit.FramingExtensions4D
{
    public class DimensionSideAndJoinBetweenItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Public field, not a property: changing it raises no notification, so a bound Name
        /// caption is not refreshed.
        /// </summary>
        public DimensionElementsInViewPosition Position;

        private bool _createDimensions;

        public bool CreateDimensions
        {
            get => _createDimensions;
            set
            {
                _createDimensions = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Auto-property with no change notification, unlike CreateDimensions.
        /// </summary>
        public bool JoinDimensionsBetweenPositions { get; set; }

        [XmlIgnore]
        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Front, Back and Sides map to localized labels; any other value shows its enum
                // name.
                switch (Position)
                {
                    case DimensionElementsInViewPosition.Front: return Localization.GetString("labelFrontElementsInView");
                    case DimensionElementsInViewPosition.Back: return Localization.GetString("labelBackElementsInView");
                    case DimensionElementsInViewPosition.Sides: return Localization.GetString("labelSideElementsInView");
                    default: return Position.ToString();
                }
            }
        }

        public DimensionSideAndJoinBetweenItem()
        {

        }

        public event PropertyChangedEventHandler PropertyChanged;
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
