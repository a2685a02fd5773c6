using Autodesk.Revit.DB;

namespace SolleRen.Revit.Extentions.InsertElements
{
    /// <summary>
    /// The transaction of the running command, shared with the code that edits the model from
    /// windows and handlers.
    /// </summary>
    public static class GlobalTransaction
    {
        public static Transaction Transaction { get; set; }

        /// <summary>Starts the shared transaction again unless it is running.</summary>
        public static void StartTransaction()
        {
            if (Transaction != null && Transaction.GetStatus() != TransactionStatus.Started)
                Transaction.Start();
        }

        /// <summary>Commits the shared transaction if it is running.</summary>
        public static void CommitTransaction()
        {
            if (Transaction != null && Transaction.GetStatus() == TransactionStatus.Started)
                Transaction.Commit();
        }
    }
}
