/*
 * Builds a tab that passes its weak add and remove callbacks and guard checks to
 * MouseMoveChangeImageTabBase, then only sets its tag and the resource URI of its tab image.
 */
using SolleRen.CommonControls.UI.TreeConfiguration.Classes;
using SolleRen.Revit.FramingExtensions4D.Classes.Utils;
using SolleRen.Wpf.Extensions.EventsHandlers.WeakAction;
using System;
using System.Runtime.InteropServices;

namespace SolleRen.Revit.FramingExtensions4D.Forms.SmartDetails.VM.Tabs
{
    public class PointEndFacesTab : MouseMoveChangeImageTabBase
    {
        /// <summary>
        /// Binds the Win32 GDI DeleteObject function, which frees a GDI object handle such as a
        /// bitmap.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        public PointEndFacesTab(
            WeakAction<TreeViewTabProviderWithAddRemove> addTabAction,
            WeakAction<TreeViewTabProviderWithAddRemove> removeTabAction,
            WeakFunc<bool> canAddTab,
            WeakFunc<bool> canRemoveTab) : base(addTabAction, removeTabAction, canAddTab, canRemoveTab)
        {
            TAG = "PointEndFacesTab";
            // Pack URI into this assembly's resources; only the file name passes through
            // LocalizedFileNameProvider, so the folder stays fixed.
            TabInnerImage =
                "pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\\Forms\\SmartDetails\\Resources\\Images\\Tabs\\" + LocalizedFileNameProvider.GetLocalizedFileName("PointEndFacesTree_Tab1_2D_X.png");
        }
    }
}
