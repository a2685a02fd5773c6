/*
 * Holds the fixed identifier used to look up this component in the product package.
 */
namespace SolleRen.Revit.ColumnReinforcement
{
    internal class CurrentComponentId
    {
        #region Fields

        public static string Id = "B748CC49-296C-44F6-BADD-16F78CF0BD87";

        #endregion
    }
}
