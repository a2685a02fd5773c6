using System.Collections.Generic;
using Autodesk.Revit.DB;
using SolleRen.Geometry.Extensions;
using SolleRen.Revit.FramingDimensioning.BusinessLogic.Measure.Enums;

namespace SolleRen.Revit.FramingDimensioning.BusinessLogic.Measure
    {
        /// <summary>
        /// a Class for every measurement in this project
        /// </summary>
        public class MeasurementBase
        {
            /// <summary>
            /// Gets or sets the real measurement direction for Sloped structural framing.
            /// </summary>
            /// <value>
            /// The real measurement direction in sloped structural framing.
            /// </value>
            public XYZ RealMeasurementDirectionInSlopedStrFraming { get; set; }

            /// <summary>
            /// Gets or sets the perpendicular to the real measurement direction
            /// for Sloped structural framing.
            /// </summary>
            /// <value>
            /// The perpendicular to the real measurement direction in
            /// sloped structural framing.
            /// </value>
            public XYZ PerpendicularToRealMeasurementDirectionInSlopedStrFraming { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether to flip the dimension horizontally or vertically.
            /// </summary>
            /// <value>
            /// <c>true</c> if the dimension should be flipped horizontally or vertically; otherwise, <c>false</c>.
            /// </value>
            public bool FlipDimension { get; set; }

            /// <summary>
            /// Gets or sets a measurement direction
            /// </summary>
            /// <value>
            /// A measurement direction.
            /// </value>
            public virtual Line MeasureLine { get; set; }

            /// <summary>
            /// Gets or sets the References pointing to the underlying wall framing structure.
            /// </summary>
            /// <value>
            /// The reference array representing the collection of references
            /// pointing to the underlying wall framing structure.
            /// </value>
            public virtual ReferenceArray References { get; set; }

            /// <summary>
            /// Gets or sets a dictionary of dummy references for handling duplicate references.
            /// </summary>
            /// <value>
            /// A dictionary containing dummy references for handling duplicate references.
            /// </value>
            public virtual Dictionary<string, Reference> DuplicateReferences { get; set; }

            /// <summary>
            /// Gets or sets the direction associated with the reference plane.
            /// It typically represents the direction in which the reference plane is oriented.
            /// </summary>
            /// <value>
            /// The direction of the reference plane. If not explicitly set, it defaults to <see cref="XYZ.Zero"/>.
            /// </value>
            public virtual XYZ Direction { get; set; }

            /// <summary>
            /// Gets or sets the category type of the host element
            /// where the dimension will be placed
            /// </summary>
            /// <value>
            /// The measurement category type of the host element
            /// </value>
            public MeasurementCategory MeasurementCategoryType { get; set; }

            /// <summary>
            /// tag and key for every measurment
            /// </summary>
            public string Tag { get; set; }

            /// <summary>
            /// initialize a new instance of <see cref="MeasurementBase"/>
            /// </summary>
            public MeasurementBase() 
            {
                // References, DuplicateReferences and Direction are virtual, so any overriding
                // setter runs here, before the derived constructor body has run.
                Initialize();
            }


            /// <summary>
            /// Initializes the necessary object instances with default values.
            /// </summary>
            private void Initialize()
            {
                // Starts empty so references can be appended without a null check.
                References = new ReferenceArray();
                // Keys are strings compared case-sensitively. Adding an existing key with Add
                // throws, while the indexer overwrites the stored reference.
                DuplicateReferences = new Dictionary<string, Reference>();
                // A zero vector stands for a direction not yet set. It has no length, so it cannot
                // serve as a unit axis until it is replaced.
                Direction = XYZ.Zero;
            }


            /// <summary>
            /// Updates the geometry of the measurement object to a better placement based on
            /// the position of the connected references of framings
            /// </summary>
            public virtual void MoveTo(XYZ point)
            {
                // Initialize leaves MeasureLine unset, so it has to be assigned before this runs.
                // The result is assigned back because the extension returns a line instead of
                // changing the current one.
                MeasureLine=MeasureLine.MoveTo(point);
            }


            /// <summary>
            /// Determines whether the measurement category type is sloped structural framing.
            /// </summary>
            /// <returns>
            /// <c>true</c> if the measurement category type is sloped structural framing; 
            /// otherwise, <c>false</c>.
            /// </returns>
            public bool IsSlopedStrFraming()
            {
                // Only the Sloped value counts. The two sloped-direction properties are never set
                // by this class and stay null until assigned, whatever this returns.
                return this.MeasurementCategoryType == MeasurementCategory.Sloped;
            }
        }
    }
