/*
 * Holds three text-note placement options as bindable, XML-serializable state. Each setter stores
 * its value and raises PropertyChanged with the property's name. Changing the placement mode also
 * raises a notification for the derived enabled flag, so bound controls read it again.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using SolleRen.Revit.FramingExtensions4D.Annotations;

namespace SolleRen.Revit.FramingExtensions4D.Forms.SmartAssemblies.Priority;

public class TextNotePositionSettings : INotifyPropertyChanged
{
    private TextNotePlacementMode _textNotePlacementMode;
    private bool _deleteVerticalIfJoinedByCornerWithHorizontal;
    private bool _doNotPlaceVerticalTextNotes;

    public TextNotePositionSettings()
    {
    }

    public bool DeleteVerticalIfJoinedByCornerWithHorizontal
    {
        get => _deleteVerticalIfJoinedByCornerWithHorizontal;
        set
        {
            _deleteVerticalIfJoinedByCornerWithHorizontal = value;
            OnPropertyChanged();
        }
    }

    public bool DoNotPlaceVerticalTextNotes
    {
        get => _doNotPlaceVerticalTextNotes;
        set
        {
            _doNotPlaceVerticalTextNotes = value;
            OnPropertyChanged();
        }
    }

    public TextNotePlacementMode TextNotePlacementMode
    {
        get => _textNotePlacementMode;
        set
        {
            _textNotePlacementMode = value;
            OnPropertyChanged();
            // The enabled flag has no field or setter, so this explicit raise is the only way
            // listeners learn it changed along with the mode.
            OnPropertyChanged(nameof(IsDeleteVerticalIfJoinedByCornerWithHorizontalEnabled));
        }
    }

    /// <summary>
    /// Being derived, it is kept out of saved XML and computed from TextNotePlacementMode on every
    /// read.
    /// </summary>
    [XmlIgnore]
    public bool IsDeleteVerticalIfJoinedByCornerWithHorizontalEnabled => !TextNotePlacementMode.IsDefaultSmartAssemblies();

    public event PropertyChangedEventHandler PropertyChanged;

    [NotifyPropertyChangedInvocator]
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
