// Stand-in for Revit's API: units of measure, as far as lengths typed by the user need them.
using System;

namespace Autodesk.Revit.DB
{
    public partial class ForgeTypeId : IEquatable<ForgeTypeId>
    {
        public ForgeTypeId(string typeId) { TypeId = typeId ?? string.Empty; }

        public string TypeId { get; }

        public bool Empty() => TypeId.Length == 0;

        public bool Equals(ForgeTypeId other) => !(other is null) && other.TypeId == TypeId;
        public override bool Equals(object obj) => Equals(obj as ForgeTypeId);
        public override int GetHashCode() => TypeId.GetHashCode();
        public static bool operator ==(ForgeTypeId a, ForgeTypeId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ForgeTypeId a, ForgeTypeId b) => !(a == b);
    }

    public static partial class SpecTypeId
    {
        public static ForgeTypeId Length => new ForgeTypeId("autodesk.spec.aec:length-2.0.0");
    }

    public static partial class UnitTypeId
    {
        public static ForgeTypeId Millimeters => new ForgeTypeId("autodesk.unit.unit:millimeters-1.0.1");
        public static ForgeTypeId Centimeters => new ForgeTypeId("autodesk.unit.unit:centimeters-1.0.1");
        public static ForgeTypeId Meters => new ForgeTypeId("autodesk.unit.unit:meters-1.0.1");
        public static ForgeTypeId Feet => new ForgeTypeId("autodesk.unit.unit:feet-1.0.1");
        public static ForgeTypeId Inches => new ForgeTypeId("autodesk.unit.unit:inches-1.0.1");
    }

    public partial class FormatOptions : APIObject
    {
        private readonly ForgeTypeId _unitTypeId;

        internal FormatOptions(ForgeTypeId unitTypeId) { _unitTypeId = unitTypeId; }

        public ForgeTypeId GetUnitTypeId() => _unitTypeId;
    }

    /// <summary>The display units of a document; the stand-in knows lengths only.</summary>
    public partial class Units : APIObject
    {
        private readonly ForgeTypeId _lengthUnit;

        internal Units(ForgeTypeId lengthUnit) { _lengthUnit = lengthUnit; }

        public FormatOptions GetFormatOptions(ForgeTypeId specTypeId)
        {
            if (specTypeId != SpecTypeId.Length)
                throw new ArgumentException("The stand-in has format options for lengths only.", nameof(specTypeId));
            return new FormatOptions(_lengthUnit);
        }
    }

    public static partial class UnitUtils
    {
        public static double ConvertToInternalUnits(double value, ForgeTypeId unitTypeId) => value / FeetPer(unitTypeId);

        /// <summary>How many of the unit make one foot.</summary>
        private static double FeetPer(ForgeTypeId unitTypeId)
        {
            if (unitTypeId == UnitTypeId.Feet) return 1.0;
            if (unitTypeId == UnitTypeId.Inches) return 12.0;
            if (unitTypeId == UnitTypeId.Millimeters) return 304.8;
            if (unitTypeId == UnitTypeId.Centimeters) return 30.48;
            if (unitTypeId == UnitTypeId.Meters) return 0.3048;
            throw new ArgumentException("The stand-in does not know this unit.", nameof(unitTypeId));
        }
    }

    public partial class Document
    {
        /// <summary>Millimetres in a metric document, feet in an imperial one.</summary>
        public Units GetUnits() => new Units(DisplayUnitSystem == DisplayUnit.METRIC ? UnitTypeId.Millimeters : UnitTypeId.Feet);
    }
}
