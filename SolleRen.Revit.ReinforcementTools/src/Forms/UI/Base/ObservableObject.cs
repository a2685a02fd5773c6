/*
 * Raises PropertyChanged for view-model properties. When no name is passed, OnPropertyChanged uses
 * the calling member's name, so a property setter can call it without arguments.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SolleRen.Revit.ReinforcementTools.Forms.UI.Base;

public class ObservableObject : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;
    public void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
