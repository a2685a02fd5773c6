using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SolleRen.Wpf.Extensions.Base
{
    /// <summary>
    /// Base of the view models: raises PropertyChanged when a property setter stores a new value.
    /// </summary>
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stores value in storage and raises PropertyChanged only when the value differs.
        /// Returns true when the value changed.
        /// </summary>
        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }

            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        public virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
