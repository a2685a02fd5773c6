// Not Revit's API: the stand-in's own API for the tests to place a face-based instance (e.g. a corbel on a column
// face). As in Revit, the family's Z axis (hand × facing) is the host face's normal: the type's profile lies in the
// family's XY plane (X along the hand, Y along the facing) and is extruded from the face along that normal.
namespace Autodesk.Revit.DB
{
    public static class StandInFaceBased
    {
        /// <summary>
        /// An instance of the type on a face of the host: its origin on the face, its section extruded out of the face
        /// (along handOrientation × facingOrientation) by depth.
        /// </summary>
        public static FamilyInstance AddFaceBasedInstance(FamilySymbol symbol, XYZ origin, XYZ handOrientation,
            XYZ facingOrientation, double depth, Element host)
        {
            var instance = StandIn.AddFamilyInstance(symbol, origin, handOrientation, depth, host);
            instance.SetFacingOrientation(facingOrientation);
            return instance;
        }
    }

    public partial class FamilyInstance
    {
        internal void SetFacingOrientation(XYZ facingOrientation) => _facingOrientation = facingOrientation.Normalize();
    }
}
