/*
 * View model for front, side and back visibility toggles with change notification.
 * SettingsChangeed keeps Front switched on whenever Side or Back is on, and sets a flag for
 * whether the front toggle is locked.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace SolleRen.Revit.FramingExtensions4D.Classes
{
    public class VisibilityVM : INotifyPropertyChanged
    {
        private bool _back = false;
        private bool _front = true;
        private bool _side = true;
        private bool _isMainGeomentryFrontEnabled = true;

        public VisibilityVM()
        {
        }

        /// <summary>
        /// Copies only Front, Side and Back. IncludePrecastConcreateToConreate and the front flag
        /// keep their defaults, and no handlers are carried over.
        /// </summary>
        public VisibilityVM(VisibilityVM from)
        {
            Back = from.Back;
            Front = from.Front;
            Side = from.Side;
        }

        public bool Front
        {
            get { return _front; }
            set { _front = value; OnPropertyChanged("Front"); }
        }

        public bool Side
        {
            get { return _side; }
            set { _side = value; OnPropertyChanged("Side"); }
        }

        public bool Back
        {
            get { return _back; }
            set { _back = value; OnPropertyChanged("Back"); }
        }

        public bool IncludePrecastConcreateToConreate { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        [XmlIgnore]
        public bool IsMainGeomentryFrontReadOnly
        {
            get
            {
                return _isMainGeomentryFrontEnabled;
            }
            set
            {
                _isMainGeomentryFrontEnabled = value;
                OnPropertyChanged("IsMainGeomentryFrontReadOnly");
            }
        }

        public void SettingsChangeed(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Example: with Side true, Back false and Front false, the flag becomes true and
                // Front is forced to true. With Side and Back both false, the flag becomes false
                // and Front is left as it is.
                if (!Side && !Back)
                {
                    if (IsMainGeomentryFrontReadOnly)
                        IsMainGeomentryFrontReadOnly = false;
                }
                else
                {
                    if (!IsMainGeomentryFrontReadOnly)
                        IsMainGeomentryFrontReadOnly = true;
                    if (!Front)
                        Front = true;
                }
            }
            catch
            {
            }
        }

        public VisibilityVM GetCopy()
        {
            // Shallow copy of every field, including the PropertyChanged delegate, so handlers
            // attached to this instance at copy time also receive the copy's notifications.
            return (VisibilityVM)this.MemberwiseClone();
        }
    }
}
