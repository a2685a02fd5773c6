/*
 * Holds a plane as a normal vector and an origin point, and pairs two such planes for one element;
 * both classes only store what their constructors or setters receive.
 */
using Autodesk.Revit.DB;
using System.Security.Policy;

namespace SolleRen.Revit.FramingExtensions4D.Classes.Framing.Update
{
    public class PlannarFaceData
    {
        private Transform _t;

        private XYZ _normal;
        public XYZ Normal { get => _normal; set => _normal = value; }

        private XYZ _origin;
        public XYZ Origin { get => _origin; set => _origin = value; }

        /// <summary>
        /// Stores the given references as they are, with no null check and no normalizing of the
        /// normal.
        /// </summary>
        public PlannarFaceData(XYZ normal, XYZ origin)
        {
            _normal = normal;
            _origin = origin;
        }

    }

    public class TwoBoundingPlanesOfElement
    {
        private PlannarFaceData _side1;
        public PlannarFaceData Side1 { get => _side1; set => _side1 = value; }

        private PlannarFaceData _side2;
        public PlannarFaceData Side2 { get => _side2; set => _side2 = value; }
        

        /// <summary>
        /// Side1 and Side2 take the arguments in the order passed; nothing orders or compares the
        /// two planes.
        /// </summary>
        public TwoBoundingPlanesOfElement(PlannarFaceData pfd1, PlannarFaceData pfd2)
        {
            Side1 = pfd1;
            Side2 = pfd2;
        }
    }
}
