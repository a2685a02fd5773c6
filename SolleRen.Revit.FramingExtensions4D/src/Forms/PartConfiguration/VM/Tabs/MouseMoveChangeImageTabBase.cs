/*
 * Drives the two preview images of a part-configuration tab: an inner 2D image and an outer 3D
 * image, whose pack URIs are built from BaseImagePath, BaseImageName and an optional variant
 * suffix. Derived tabs set both fields and then call SetDefaultImages. Mouse-enter and mouse-leave
 * commands, bound to group captions, switch the images to a caption's variants and back again. The
 * folder part of each URI is swapped by the global host type and by whether the steel tool is
 * active, so one tab can show floor, metal or wall variants.
 */
using SolleRen.Revit.FramingExtensions4D;
using SolleRen.Revit.FramingExtensions4D.Forms.PartConfiguration.View;
using System;
using System.Linq;
using System.Xml.Serialization;

namespace SolleRen.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs
{
    public class MouseMoveChangeImageTabBase : SolleRen.CommonControls.UI.TreeConfiguration.Classes.TreeViewTabProviderBase
    {

        /// <summary>
        /// Folder prefix for the images as a pack URI ending with a separator, since file names are
        /// appended to it directly; it must be set before SetDefaultImages is called.
        /// </summary>
        public string BaseImagePath = "";
        /// <summary>
        /// Stem of the file names: the images append "_2D" or "_3D", then "_" and the variant if
        /// there is one, then ".png".
        /// </summary>
        public string BaseImageName = "";

        public MouseMoveChangeImageTabBase()
        {
        }

        /// <summary>
        /// Reset diplayed images to default state
        /// </summary>
        public void SetDefaultImages()
        {
            // Both setters treat an empty variant as the default, so for the split-settings tab
            // this yields Sheathing_LayoutTree_Tab2_3D.png and Sheathing_LayoutTree_Tab2_2D.png
            // under the resolved folder.
            SetSecondaryImage("");
            SetPrimaryImage("");
        }
        /// <summary>
        /// Set outter image ( highlights 3D tube )
        /// </summary>
        /// <param name="parameter"></param>
        private void SetSecondaryImage(string parameter)
        {
            // Null or whitespace-only variants fall back to the plain "_3D" name instead of
            // producing a trailing underscore.
            if (!string.IsNullOrWhiteSpace(parameter))
            {
                TabOutterImage = GetBaseImagePath() + BaseImageName + "_3D_" + parameter + ".png";
            }
            else
            {
                TabOutterImage = GetBaseImagePath() + BaseImageName + "_3D" + ".png";
            }


        }

        /// <summary>
        /// Returns image path depending of selected global options(replace image path string base e.g pathToImages + "Images" -> pathToImages + "ImagesMetal")
        /// </summary>
        /// <returns></returns>
        private string GetBaseImagePath()
        {
            // Prefix that Replace swaps out below; it is changed to the NonSheathingParts folder
            // when BaseImagePath lies there.
            string defaultPath = @"pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\Images";
            if (BaseImagePath.Contains("NonSheathingParts"))
            {

                defaultPath = @"pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\NonSheathingParts\Images";
                // Any host type other than WALL is handled as a floor: metal images for the steel
                // tool, wood images otherwise.
                if (SolleRen.Revit.FramingExtensions4D.GLOBAL_STATE.FRAME_HOST_TYPE != SolleRen.Revit.FramingExtensions4D.GLOBAL_STATE.FRAME_HOST_TYPE_VALUES.WALL)
                {
                    if (GLOBAL_STATE.IsSteelTool())
                    {
                        return BaseImagePath.Replace(defaultPath, @"pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\NonSheathingParts\ImagesFloorMetal");
                    }
                    else
                    {
                        return BaseImagePath.Replace(defaultPath, @"pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\NonSheathingParts\ImagesFloorWood");

                    }
                }
                else
                {
                    // On a wall only the steel tool gets its own "ImagesM" folder; a wood wall
                    // keeps BaseImagePath as given.
                    if (GLOBAL_STATE.IsSteelTool())
                    {
                        return BaseImagePath.Replace(defaultPath, @"pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\NonSheathingParts\ImagesM");
                    }
                }

            }
            else
            {
                if (SolleRen.Revit.FramingExtensions4D.GLOBAL_STATE.FRAME_HOST_TYPE != SolleRen.Revit.FramingExtensions4D.GLOBAL_STATE.FRAME_HOST_TYPE_VALUES.WALL)
                {
                    if (GLOBAL_STATE.IsSteelTool())
                    {
                        // For the split-settings path ...\Resources\Images\Tabs\SheathingLayout\
                        // this gives ...\Resources\ImagesFloorMetal\Tabs\SheathingLayout\; a path
                        // that lacks the prefix comes back unchanged.
                        return BaseImagePath.Replace(defaultPath, @"pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\ImagesFloorMetal");
                    }
                    else
                    {
                        return BaseImagePath.Replace(defaultPath, @"pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\ImagesFloorWood");

                    }
                }
                else
                {
                    if (GLOBAL_STATE.IsSteelTool())
                    {
                        return BaseImagePath.Replace(defaultPath, @"pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\ImagesM");
                    }
                }
            }
            // Reached only for wood tools on walls, in either folder branch.
            return BaseImagePath;
        }

        /// <summary>
        /// Resets main scale 3d image 
        /// </summary>
        /// <param name="parameter"></param>
        private void SetPrimaryImage(string parameter)
        {
            // Same fallback as the 3D image, with "_2D" in the name.
            if (!string.IsNullOrWhiteSpace(parameter))
            {
                TabInnerImage = GetBaseImagePath() + BaseImageName + "_2D_" + parameter + ".png";
            }
            else
            {
                TabInnerImage = GetBaseImagePath() + BaseImageName + "_2D" + ".png";
            }
        }

        /// <summary>
        /// GroupCaption.MouseEnter callback
        /// </summary>
        private System.Windows.Input.ICommand _mouseEnterCommand;
        /// <summary>
        /// Excluded from XML serialization of the tab.
        /// </summary>
        [XmlIgnore()]
        public System.Windows.Input.ICommand MouseEnterCommand
        {
            get
            {

                if (_mouseEnterCommand == null)
                {
                    // Created on first read so the binding keeps getting the same instance; the
                    // setter allows replacing it.
                    _mouseEnterCommand = new Wpf.Extensions.Base.RelayCommandWithRS(x => MouseEnter(x));
                }
                return _mouseEnterCommand;
            }
            set
            {
                _mouseEnterCommand = value;
            }
        }

        /// <summary>
        /// GroupCaption.MouseLeave callback
        /// Resets the images to default, when mouse not on groupbox
        /// </summary>

        private System.Windows.Input.ICommand _mouseLeaveCommand;
        [XmlIgnore()]
        public System.Windows.Input.ICommand MouseLeaveCommand
        {
            get
            {

                if (_mouseLeaveCommand == null)
                {
                    // Leaving ignores the parameter and restores the default images.
                    _mouseLeaveCommand = new Wpf.Extensions.Base.RelayCommandWithRS(x => MouseLeave(x));
                }
                return _mouseLeaveCommand;
            }
            set
            {
                _mouseLeaveCommand = value;
            }
        }

        /// <summary>
        /// GroupCaption.MouseEnter behaviour
        /// Shows the mouse enter images
        /// </summary>
        /// <param name="param"></param>
        private void MouseEnter(object param)
        {
            // Any exception while building the paths is caught and discarded, leaving the images
            // as they were.
            try
            {
                // A parameter that is null or not a UiGroupCaption changes nothing, so the
                // previous images stay.
                if (param != null)
                {
                    UiGroupCaption uiGroupCaption = param as UiGroupCaption;
                    if (uiGroupCaption != null)
                    {
                        // Each image is chosen on its own: a caption with only DisplayImage set
                        // shows its 2D variant next to the default 3D image.
                        if (!string.IsNullOrWhiteSpace(uiGroupCaption.DisplayImage))
                        {
                            SetPrimaryImage(uiGroupCaption.DisplayImage);
                        }
                        else
                        {
                            SetPrimaryImage("");
                        }
                        if (!string.IsNullOrWhiteSpace(uiGroupCaption.DisplayImageSecondary))
                        {
                            SetSecondaryImage(uiGroupCaption.DisplayImageSecondary);
                        }
                        else
                        {
                            SetSecondaryImage("");
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// GroupCaption.MouseLEave behaviour
        /// Resets images to default
        /// </summary>
        /// <param name="param"></param>
        private void MouseLeave(object param)
        {
            SetDefaultImages();
        }
    }
}
