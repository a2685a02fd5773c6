using Autodesk.Revit.DB;

namespace SolleRen.ElementUtils
{
    public static partial class TransformationUtils
    {
        /// <summary>
        /// Moves the element by translation; with ownTransaction inside a transaction of its own,
        /// otherwise inside the one the caller holds open.
        /// </summary>
        public static void MoveElement(Element element, XYZ translation, bool ownTransaction)
        {
            if (!ownTransaction)
            {
                element.Location.Move(translation);
                return;
            }
            using (var transaction = new Transaction(element.Document, "Move element"))
            {
                transaction.Start();
                element.Location.Move(translation);
                transaction.Commit();
            }
        }
    }
}
