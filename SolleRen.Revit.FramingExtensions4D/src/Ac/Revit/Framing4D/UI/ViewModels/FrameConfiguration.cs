/*
 * Holds the serializable identity of a frame configuration (name, guid, configuration type,
 * structural material) and a display name derived from it. It also has a wall variant that carries
 * a thickness, and a host-type info object that adds a WPF preview image and curtain-wall
 * visibility for binding. Members marked XmlIgnore are rebuilt at runtime and are not stored in
 * the XML. GetNone builds the placeholder entry for the NONE configuration type.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using SolleRen.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig;
using SolleRen.Revit.FramingExtensions4D.Classes.Utils;
using SolleRen.Revit.FramingExtensions4D.FrameHost.HostObjAttributes;

namespace Ac.Revit.Framing4D.UI.ViewModels;

public class FrameConfigurationBase
{
    private string _name;
    private string _displayName;
    private string _guid;
    private Config.ConfigurationType _ct;

    public Config.ConfigurationType Ct
    {
        get { return _ct; }
        set { _ct = value; }
    }
        
    public string Name
    {
        get { return _name; }
        set { _name = value; }
    }

    [XmlIgnore]
    public string DisplayName
    {
        // Falls back to Name when no display name was set or it is blank, so a configuration read
        // back from XML, where DisplayName is not stored, still shows its Name.
        get
        {
            if (string.IsNullOrWhiteSpace(_displayName))
                return Name;

            return _displayName;
        }
        set
        {
            _displayName = value;
        }
    }

    public string Guid
    {
        get { return _guid; }
        set { _guid = value; }
    }

    /// <summary>
    /// Public field, so XmlSerializer still writes it; it stays Wood unless the constructor assigns
    /// it.
    /// </summary>
    public StructuralMaterialType StrMaterialType = StructuralMaterialType.Wood;

    public FrameConfigurationBase()
    {

    }

    public FrameConfigurationBase(string name, string guid, Config.ConfigurationType configurationType, int structuralMaterialType, string displayName = null)
    {
        _name = name;
        _guid = guid;
        Ct = configurationType;
        try
        {
            // The int is converted directly to the enum, so any integer is accepted, including one
            // with no named member.
            StrMaterialType = (StructuralMaterialType)structuralMaterialType;
        }
        catch
        {

        }
        _displayName = displayName;
    }

    public static FrameConfigurationBase GetNone()
    {
        // Placeholder entry: the name is the NONE description, the guid is "-1" and the material
        // value is 0.
        return new FrameConfigurationBase(GetNoneString(), "-1", Config.ConfigurationType.NONE, 0);
    }

    public static string GetNoneString()
    {
        return SolleRen.Revit.FramingExtensions4D.Classes.Utils.EnumHellper.GetDescription(Config.ConfigurationType.NONE);
    }
}


public class FrameConfigurationBaseSmartWalls : FrameConfigurationBase
{
    /// <summary>
    /// Not serialized; it stays -1 when no thickness was passed in.
    /// </summary>
    [XmlIgnore]
    public double ThicknessApi = -1;

    public FrameConfigurationBaseSmartWalls()
    {
            
    }

    public FrameConfigurationBaseSmartWalls(string name, string guid, Config.ConfigurationType configurationType, int structuralMaterialType, double thicknessApi) 
        : base(name, guid, configurationType, structuralMaterialType)
    {
        ThicknessApi = thicknessApi;
    }
}

public class HostObjAttributesInfoExtended : HostObjAttributesInfoBase
{
    [DllImport("gdi32.dll")]
    private static extern bool DeleteObject(IntPtr hObject);

    [XmlIgnore]
    public System.Windows.Media.Imaging.BitmapSource PreviewImage { get; set; }

    public HostObjAttributesInfoExtended()
    {

    }

    [XmlIgnore]
    public HostObjAttributes FrameHostType { get; set; }

    [XmlIgnore]
    public System.Windows.Visibility IsCurtainWallSettingsVisible
    {
        // Visible only when the host type is a wall type of curtain kind; any other host type or
        // wall kind collapses the curtain settings.
        get
        {
            var frameHostType = FrameHostType as WallType;
            if (frameHostType != null)
            {
                if (frameHostType.Kind == WallKind.Curtain)
                {
                    return System.Windows.Visibility.Visible;
                }
            }

            return System.Windows.Visibility.Collapsed;
        }
    }

    public bool CurtainWallCenterlineIsInCoreLayer { get; set; }

    public HostObjAttributesInfoExtended(HostObjAttributes frameHostType, bool curtainWallCenterlineIsInCoreLayer) : base(frameHostType)
    {
        CurtainWallCenterlineIsInCoreLayer = curtainWallCenterlineIsInCoreLayer;
        FrameHostType = frameHostType;
        // Revit renders a 256x256 preview, and CreateBitmapSourceFromHBitmap below scales it to
        // 32x32 for the bound image.
        var image = frameHostType.GetPreviewImage(new System.Drawing.Size(256,256));
        if (image != null)
        {
            using (image)
            {
                // GetHbitmap creates a GDI bitmap handle that the caller owns. The finally block
                // frees it with DeleteObject once the BitmapSource is built, even if that call
                // throws, and the using block disposes the System.Drawing bitmap.
                var hBitmap = image.GetHbitmap();
                try
                {
                    PreviewImage = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                        hBitmap,
                        IntPtr.Zero,
                        System.Windows.Int32Rect.Empty,
                        System.Windows.Media.Imaging.BitmapSizeOptions.FromWidthAndHeight(32, 32));
                }
                finally
                {
                    DeleteObject(hBitmap);
                }
            }
        }
    }
}
