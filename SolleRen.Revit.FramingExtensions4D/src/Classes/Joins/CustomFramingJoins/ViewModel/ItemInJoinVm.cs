using SolleRen.Revit.FramingExtensions4D.Classes.Joins.CustomFramingJoins.Model;
using SolleRen.Wpf.Extensions.Base;

namespace SolleRen.Revit.FramingExtensions4D.Classes.Joins.CustomFramingJoins.ViewModel
{
    /// <summary>
    /// Definition of one item of a custom join: how many of it and where it sits. Serialized with
    /// XmlSerializer as part of the configurations.
    /// </summary>
    public class ItemInJoinVm : BindableBase
    {
        private int _count = 1;
        private JoinItemRotatedPositionType _rotatedPosition = JoinItemRotatedPositionType.None;

        public int Count
        {
            get { return _count; }
            set
            {
                _count = value;
                OnPropertyChanged(nameof(Count));
            }
        }

        public JoinItemRotatedPositionType RotatedPosition
        {
            get { return _rotatedPosition; }
            set
            {
                _rotatedPosition = value;
                OnPropertyChanged(nameof(RotatedPosition));
            }
        }
    }
}
