/*
 * Describes one end of a wall's top or bottom framing as a Revit plane, plus a tag recording how
 * that end's length was decided. Optional serialized settings are created only when the first one
 * is set. A static factory builds an end moved along its normal.
 */
using SolleRen.Revit.FramingExtensions4D.Classes.DataClasses.Opening;

using Autodesk.Revit.DB;

namespace SolleRen.Revit.FramingExtensions4D.Classes.Framing.Update.TopBottomPlates.Services.Miter
{
    /// <summary>
    /// Defines the length and origin of the top or bottom framing of a wall.
    /// </summary>
    public class EndLengthen
    {
        /// <summary>
        /// Mutable. Both constructors default it to AutoCalculatedFromProfile unless a type is
        /// passed.
        /// </summary>
        public EndLengthenType LengthenType;
        /// <summary>
        /// The starting or ending plane of the element.
        /// </summary>
        public readonly Plane Plane;

        /// <summary>
        /// Additional settings for framings
        /// </summary>
        public AdditionalSerializableSettingsBase Settings { get; set; }
        #region Constructors

        public EndLengthen(Plane plane, EndLengthenType lengthenType = EndLengthenType.AutoCalculatedFromProfile)
        {
            Plane = plane;
            LengthenType = lengthenType;
        }

        public EndLengthen(XYZ normal, XYZ origin, EndLengthenType lengthenType = EndLengthenType.AutoCalculatedFromProfile)
        {
            Plane = Plane.CreateByNormalAndOrigin(normal, origin);
            LengthenType = lengthenType;
        }
        #endregion

        #region Static Methods
        /// <summary>
        /// Shifts the origin along the normal. For example, origin (0,0,0), normal (1,0,0) and
        /// distance 2 give a plane through (2,0,0). The result is always a new instance tagged
        /// ExternallyLengthenedByOtherElements.
        /// </summary>
        public static EndLengthen CreateOrSetToPoint(EndLengthen endLengthen, XYZ origin, XYZ normal, double distance)
        {
            return new EndLengthen(normal, origin + normal * distance, EndLengthenType.ExternallyLengthenedByOtherElements);
        }
        #endregion

        #region Public Methods
        public void SetSetting<T>(string key, T value)
        {
            // Settings stays null until the first call here, so any other reader of Settings must
            // handle null.
            if(Settings == null)
            {
                Settings = new AdditionalSerializableSettingsBase();
            }

            Settings.SetSerializedSetting(key, value);
        }
        #endregion
    }
}
