/*
 * Exposes a RebarHostInfo record to the UI as a bindable view model. Each identity property reads
 * and writes the model's fields through SetProperty, so edits land directly in the wrapped record.
 * The FamilySymbol constructor chains to the string constructor to fill the identity fields first,
 * then keeps the symbol and builds a small preview image from it. Sections offers different shape
 * choices depending on whether the symbol is a structural column. Changing BType also publishes an
 * UpdateSettingsEvent, but only when the value really differs.
 */
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Events;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.RebarHost.Model;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace SolleRen.Revit.ReinforcementTools.RebarHost.ViewModel
{
    public class RebarHostInfoVM : ModelWrapperSimple<RebarHostInfo>
    {
        private BitmapSource _previewImage;

        private FamilySymbol _rebarHostType;

        private List<SectionShape> _sections;

        /// <summary>
        /// Frees the GDI bitmap handle that GetHbitmap creates, which the managed Bitmap does not
        /// release on its own.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(System.IntPtr hObject);

        public RebarHostInfoVM(RebarHostInfo model, FamilySymbol rebarHost) : this(model, rebarHost.UniqueId, rebarHost.Name, rebarHost.FamilyName)
        {
            RebarHostType = rebarHost;

            // When no preview is returned, PreviewImage stays null.
            Bitmap bitmap = RebarHostType.GetPreviewImage(new System.Drawing.Size(256, 256));
            if (bitmap != null)
            {
                System.IntPtr hBitmap = bitmap.GetHbitmap();
                try
                {
                    // Renders the 256x256 preview scaled down to 32x32 pixels.
                    PreviewImage = Imaging.CreateBitmapSourceFromHBitmap(
                        hBitmap,
                        System.IntPtr.Zero,
                        System.Windows.Int32Rect.Empty,
                        BitmapSizeOptions.FromWidthAndHeight(32, 32)
                    );
                }
                finally
                {
                    // Runs in finally, so the handle and the bitmap are released even if the
                    // conversion throws.
                    DeleteObject(hBitmap);
                    bitmap.Dispose();
                }
            }
        }

        /// <summary>
        /// Sets only the identity fields; RebarHostType and PreviewImage stay unset here.
        /// </summary>
        public RebarHostInfoVM(RebarHostInfo model, string guid, string typeName, string familyName) : base(model)
        {
            GUID = guid;
            TypeName = typeName;
            FamilyName = familyName;
        }

        /// <summary>
        /// Each read returns a new OptionProvider.
        /// </summary>
        public OptionProvider OptionsCollection => new OptionProvider();

        public List<SectionShape> Sections
        {
            get
            {
                // The list is rebuilt on every read. Columns get Undefined, Rect and Round, and
                // any other category gets Undefined, Rect, LRight and TInvertSym.
                Category columnCategory = Category.GetCategory(RebarHostType.Document, BuiltInCategory.OST_StructuralColumns);
                if (RebarHostType.Category.Id.Equals(columnCategory.Id))
                {
                    _sections = new List<SectionShape>()
                    {
                        SectionShape.Undefined,
                        SectionShape.Rect,
                        SectionShape.Round,
                    };
                }
                else
                {
                    _sections = new List<SectionShape>()
                    {
                        SectionShape.Undefined,
                        SectionShape.Rect,
                        SectionShape.LRight,
                        SectionShape.TInvertSym
                    };
                }

                return _sections;
            }
        }

        public BitmapSource PreviewImage
        {
            get => _previewImage;
            set => SetProperty(ref _previewImage, value);
        }
        public FamilySymbol RebarHostType
        {
            get => _rebarHostType;
            set => SetProperty(ref _rebarHostType, value);
        }

        public string GUID
        {
            get => Model.GUID;
            set => SetProperty(ref Model.GUID, value);
        }

        public string TypeName
        {
            get => Model.TypeName;
            set => SetProperty(ref Model.TypeName, value);
        }

        public string FamilyName
        {
            get => Model.FamilyName;
            set => SetProperty(ref Model.FamilyName, value);
        }

        public SectionShape BType
        {
            get 
            {
                return Model.BType;
            }
            set
            {
                // Compared before SetProperty because SetProperty overwrites the field. For
                // example, setting Rect when the model is already Rect gives false, and no event
                // is raised.
                bool updated = Model.BType != value;
                SetProperty(ref Model.BType, value);
                RaiseUpdateSettingsEvent(updated, new UpdateSettingsPayload() { BeamTypeChanged = true });
            }
        }

        private void RaiseUpdateSettingsEvent(bool updated, UpdateSettingsPayload payload)
        {
            // Publishing is skipped while the shared aggregator has not been created.
            if (RebarEventAggregator.EventAggregator != null && updated)
            {
                RebarEventAggregator.EventAggregator.GetEvent<UpdateSettingsEvent>().Publish(payload);
            }
        }
    }
}
