/*
 * Holds a category, family and type id together with a preview bitmap as one mutable record; each
 * value is settable after construction.
 */
using System.Drawing;
using Autodesk.Revit.DB;

namespace SolleRen.Revit.Extentions.Common.Controls;

public class TreeNodeTagInfo
{
    private ElementId _categoryId;
    private Bitmap _previewImage;
    private ElementId _typeId;
    private ElementId _familyId;
    /// <summary>
    /// Kept apart from PreviewImage, so it can be true while an image is stored; neither
    /// constructor sets it, so it starts false.
    /// </summary>
    public bool NoImage { get; set; }
    /// <summary>
    /// This overload never assigns the family, so FamilyId stays null until set.
    /// </summary>
    public TreeNodeTagInfo(ElementId catId, ElementId typeId, Bitmap image)
        {
            _categoryId = catId;
            _typeId = typeId;
            _previewImage = image;
        }
        
        /// <summary>
        /// The family id comes second here, before the type id, unlike the other overload where the
        /// type id is second.
        /// </summary>
        public TreeNodeTagInfo(ElementId catId, ElementId famId, ElementId typeId, Bitmap image)
        {
            _categoryId = catId;
            _typeId = typeId;
            _familyId = famId;
            _previewImage = image;
        }
        
        public ElementId TypeId
        {
            get
            {
                return _typeId;
            }
            set
            {
                _typeId = value;
            }
        }
        
        public ElementId FamilyId
        {
            get
            {
                return _familyId;
            }
            set
            {
                _familyId = value;
            }
        }
        
        /// <summary>
        /// The bitmap reference is stored as given; nothing here copies or disposes it.
        /// </summary>
        public Bitmap PreviewImage
        {
            get
            {
                return _previewImage;
            }
            set
            {
                _previewImage = value;
            }
        }
        
        public ElementId CategoryId
        {
            get
            {
                return _categoryId;
            }
            set
            {
                _categoryId = value;
            }
        }
    }
