/*
 * Holds a Revit family type together with a power and a length, and renders all three as one
 * semicolon-separated text line.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;


namespace SolleRen.Revit.Extentions.Calculate.Heating
{
    public class RadiatorSymbolInfo
    {
        public FamilySymbol symbol;
        public double Power;
        public double Length;

        public RadiatorSymbolInfo(FamilySymbol symbol, double Power, double Length)
        {
            this.symbol = symbol;
            this.Power = Power;
            this.Length = Length;
        }

        public override string ToString()
        {
            // The symbol must be non-null here; the numbers are formatted with the current
            // culture, so decimal separators can differ between machines.
            return "symbolId=" + this.symbol.Id.ToString() + ";Power=" + this.Power.ToString() + ";Length=" + this.Length.ToString();
        }
    }
}
