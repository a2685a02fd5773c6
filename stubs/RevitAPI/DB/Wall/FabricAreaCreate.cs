// Stand-in for Revit's API: making a fabric area in a wall and its layout settings (the wall side of Fabric.cs).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Structure
{
    public partial class FabricArea
    {
        private FabricLocation _fabricLocation = FabricLocation.TopOrExterior;
        private FabricLapSplicePosition _lapSplicePosition = FabricLapSplicePosition.Aligned;
        private double _coverOffset;
        private FabricSheetAlignment _majorSheetAlignment = FabricSheetAlignment.FabricStart;
        private FabricSheetAlignment _minorSheetAlignment = FabricSheetAlignment.FabricStart;
        private double _majorLapSpliceLength;
        private double _minorLapSpliceLength;

        /// <summary>
        /// A fabric area over the loops in the host, of the area type, covered with sheets of the sheet type (the
        /// stand-in lays one sheet over the whole area).
        /// </summary>
        public static FabricArea Create(Document document, Element hostElement, IList<CurveLoop> curveLoops, XYZ majorDirection,
            XYZ majorSheetAlignmentOrigin, ElementId fabricAreaTypeId, ElementId fabricSheetTypeId)
        {
            if (document == null) throw new ArgumentNullException(nameof(document));
            if (!RebarHostData.IsValidHost(hostElement))
                throw new ArgumentException("The element cannot host fabric.", nameof(hostElement));
            if (curveLoops == null || curveLoops.Count == 0 || curveLoops.Any(l => l == null || !l.Any()))
                throw new ArgumentException("The area needs at least one loop of curves.", nameof(curveLoops));
            if (majorDirection == null || majorDirection.IsZeroLength()) throw new ArgumentException("The major direction is not valid.", nameof(majorDirection));
            if (!(document.GetElement(fabricAreaTypeId) is FabricAreaType))
                throw new ArgumentException("The id is not the id of a fabric area type.", nameof(fabricAreaTypeId));
            if (!(document.GetElement(fabricSheetTypeId) is FabricSheetType))
                throw new ArgumentException("The id is not the id of a fabric sheet type.", nameof(fabricSheetTypeId));

            var area = document.AddElement(new FabricArea(hostElement));
            area.SetTypeIdInternal(fabricAreaTypeId);
            var sheet = document.AddElement(new FabricSheet(hostElement, area));
            sheet.SetTypeIdInternal(fabricSheetTypeId);
            return area;
        }

        public FabricLocation FabricLocation
        {
            get => _fabricLocation;
            set
            {
                Document?.EnsureModifiable();
                _fabricLocation = value;
            }
        }

        public FabricLapSplicePosition LapSplicePosition
        {
            get => _lapSplicePosition;
            set
            {
                Document?.EnsureModifiable();
                _lapSplicePosition = value;
            }
        }

        public double CoverOffset
        {
            get => _coverOffset;
            set
            {
                if (!IsCoverOffsetValid(value)) throw new ArgumentException("The cover offset is not valid.", nameof(value));
                Document?.EnsureModifiable();
                _coverOffset = value;
            }
        }

        /// <summary>An offset is valid when it keeps the fabric inside the host: less than the host's width.</summary>
        public bool IsCoverOffsetValid(double coverOffset)
        {
            var width = (Document?.GetElement(HostId) as Wall)?.Width ?? double.MaxValue;
            return coverOffset >= 0 && coverOffset < width;
        }

        public FabricSheetAlignment MajorSheetAlignment
        {
            get => _majorSheetAlignment;
            set
            {
                Document?.EnsureModifiable();
                _majorSheetAlignment = value;
            }
        }

        public FabricSheetAlignment MinorSheetAlignment
        {
            get => _minorSheetAlignment;
            set
            {
                Document?.EnsureModifiable();
                _minorSheetAlignment = value;
            }
        }

        public double MajorLapSpliceLength
        {
            get => _majorLapSpliceLength;
            set
            {
                if (!IsValidMajorLapSplice(value)) throw new ArgumentException("The lap splice length is not valid.", nameof(value));
                Document?.EnsureModifiable();
                _majorLapSpliceLength = value;
            }
        }

        public double MinorLapSpliceLength
        {
            get => _minorLapSpliceLength;
            set
            {
                if (!IsValidMinorLapSplice(value)) throw new ArgumentException("The lap splice length is not valid.", nameof(value));
                Document?.EnsureModifiable();
                _minorLapSpliceLength = value;
            }
        }

        public bool IsValidMajorLapSplice(double majorLapSplice) => majorLapSplice >= 0;

        public bool IsValidMinorLapSplice(double minorLapSplice) => minorLapSplice >= 0;
    }
}
