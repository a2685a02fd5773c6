using System.Windows.Shapes;
using SolleRen.Revit.FramingExtensions4D.Classes.Joins.CustomFramingJoins.Model;

namespace SolleRen.Revit.FramingExtensions4D.Classes.Joins.CustomFramingJoins.ViewModel
{
    /// <summary>
    /// One item of a join preview as placed on the drawing grid: its cell (Width x Height, in canvas
    /// units), the shape drawn for it, and its place in its group.
    /// </summary>
    public class BeamItemOnGrid
    {
        /// <summary>
        /// The shape drawn for the item; its render transform places it on the canvas.
        /// </summary>
        public Shape Round { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        /// <summary>
        /// Free space after the item, before the next one.
        /// </summary>
        public double Spacing { get; set; }

        /// <summary>
        /// Items of one group share this id.
        /// </summary>
        public string GroupUid { get; set; }

        public JoinItemRotatedPositionType RotatedPosition { get; set; }

        public JoinItemAllignType AllignType { get; set; }

        public int IndexInGroup { get; set; }

        public int TotalCountInGroup { get; set; }

        /// <summary>
        /// Turned by 90°, so the cell lies across.
        /// </summary>
        public bool Rotate90 { get; set; }

        public bool Rotate180 { get; set; }

        /// <summary>
        /// The width the item takes along the row: the cell's height when it is turned by 90°,
        /// else its width, plus the spacing after it.
        /// </summary>
        public double GetWidth()
        {
            return (Rotate90 ? Height : Width) + Spacing;
        }
    }
}
