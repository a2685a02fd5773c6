using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using SolleRen.Revit.Extentions.InsertElements;

namespace SolleRen.Revit.ReinforcementTools.Services;

/// <summary>
/// The application and document of the running command, with the command's open transaction.
/// The transaction is the one kept in GlobalTransaction, so the command closes the one started
/// here as well.
/// </summary>
public class DocumentContainer
{
    public DocumentContainer(UIApplication uiApp)
    {
        UiApp = uiApp;
    }

    public UIApplication UiApp { get; }

    public Document Document => UiApp.ActiveUIDocument.Document;

    public Transaction Transaction => GlobalTransaction.Transaction;

    public void StartTransaction(string name)
    {
        var transaction = new Transaction(Document, name);
        transaction.Start();
        GlobalTransaction.Transaction = transaction;
    }

    /// <summary>
    /// Commits the open transaction; regenerate regenerates the document first, refreshView
    /// redraws the active view afterwards.
    /// </summary>
    public void CommitTransaction(bool regenerate, bool refreshView)
    {
        if (Transaction == null || !Transaction.HasStarted())
        {
            return;
        }

        if (regenerate)
        {
            Document.Regenerate();
        }

        Transaction.Commit();

        if (refreshView)
        {
            UiApp.ActiveUIDocument.RefreshActiveView();
        }
    }
}
