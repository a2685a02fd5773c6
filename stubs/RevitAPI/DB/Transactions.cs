// Stand-in for Revit's API: transaction groups, transactions and sub-transactions, with Revit's nesting rules.
// The model may change only while a transaction is open; rolling back restores the document (Document.Journal.cs).
using System;

namespace Autodesk.Revit.DB
{
    public enum TransactionStatus
    {
        Uninitialized = 0,
        Started = 1,
        RolledBack = 2,
        Committed = 3,
        Pending = 4,
        Error = 5,
        Proceed = 6,
    }

    public partial class Transaction : IDisposable, Document.ITransactionScope
    {
        private readonly Document _document;
        private string _name;
        private TransactionStatus _status = TransactionStatus.Uninitialized;
        private FailureHandlingOptions _failureHandlingOptions = new FailureHandlingOptions();

        public Transaction(Document document) : this(document, null) { }

        public Transaction(Document document, string name)
        {
            _document = document ?? throw new ArgumentNullException(nameof(document));
            _name = name;
        }

        public bool IsValidObject => true;

        public void SetName(string name) => _name = name;

        public TransactionStatus GetStatus() => _status;

        public bool HasStarted() => _status == TransactionStatus.Started;

        public bool HasEnded() => _status == TransactionStatus.Committed || _status == TransactionStatus.RolledBack;

        public TransactionStatus Start(string name)
        {
            _name = name;
            return Start();
        }

        public TransactionStatus Start()
        {
            if (_status == TransactionStatus.Started) throw new InvalidOperationException("The transaction has already started.");
            if (string.IsNullOrEmpty(_name)) throw new ArgumentException("A transaction needs a name to start.");
            if (_document.OpenTransaction != null)
                throw new InvalidOperationException("Another transaction is already open in the document.");
            _document.BeginScope(this);
            _status = TransactionStatus.Started;
            return _status;
        }

        /// <summary>
        /// Handles the failures posted while it was open (its failures preprocessor first; errors left over roll it back,
        /// warnings left over are written to the console as Revit would show them), then ends.
        /// </summary>
        public TransactionStatus Commit()
        {
            if (_status != TransactionStatus.Started) throw new InvalidOperationException("The transaction has not started.");
            if (_document.InnermostScopeOwner != this)
                throw new InvalidOperationException("A sub-transaction is still open inside this transaction.");
            if (_document.PendingFailures.Count > 0)
            {
                var accessor = new FailuresAccessor(_document, _document.PendingFailures);
                var preprocessor = _failureHandlingOptions.GetFailuresPreprocessor();
                var result = preprocessor?.PreprocessFailures(accessor) ?? FailureProcessingResult.Continue;
                if (result == FailureProcessingResult.ProceedWithRollBack || accessor.GetSeverity() >= FailureSeverity.Error)
                {
                    return RollBack();
                }
                foreach (var warning in accessor.GetFailureMessages())
                    Console.Out.WriteLine("Warning: " + warning.GetDescriptionText());
            }
            _document.EndScope(this, false);
            _status = TransactionStatus.Committed;
            return _status;
        }

        public TransactionStatus RollBack()
        {
            if (_status != TransactionStatus.Started) throw new InvalidOperationException("The transaction has not started.");
            _document.EndScope(this, true);
            _status = TransactionStatus.RolledBack;
            return _status;
        }

        void Document.ITransactionScope.RollBackFromOutside() => RollBack();

        public FailureHandlingOptions GetFailureHandlingOptions() => _failureHandlingOptions.Copy();

        public void SetFailureHandlingOptions(FailureHandlingOptions options) =>
            _failureHandlingOptions = (options ?? throw new ArgumentNullException(nameof(options))).Copy();

        /// <summary>An open transaction that is disposed is rolled back.</summary>
        public void Dispose()
        {
            if (_status == TransactionStatus.Started && _document.IsScopeOpen(this)) RollBack();
        }
    }

    public partial class SubTransaction : IDisposable, Document.ITransactionScope
    {
        private readonly Document _document;
        private TransactionStatus _status = TransactionStatus.Uninitialized;

        public SubTransaction(Document document)
        {
            _document = document ?? throw new ArgumentNullException(nameof(document));
        }

        public bool IsValidObject => true;

        public TransactionStatus GetStatus() => _status;

        public bool HasStarted() => _status == TransactionStatus.Started;

        public bool HasEnded() => _status == TransactionStatus.Committed || _status == TransactionStatus.RolledBack;

        public TransactionStatus Start()
        {
            if (_status == TransactionStatus.Started) throw new InvalidOperationException("The sub-transaction has already started.");
            if (_document.OpenTransaction == null)
                throw new InvalidOperationException("A sub-transaction can only start inside an open transaction.");
            _document.BeginScope(this);
            _status = TransactionStatus.Started;
            return _status;
        }

        public TransactionStatus Commit()
        {
            if (_status != TransactionStatus.Started) throw new InvalidOperationException("The sub-transaction has not started.");
            _document.EndScope(this, false);
            _status = TransactionStatus.Committed;
            return _status;
        }

        public TransactionStatus RollBack()
        {
            if (_status != TransactionStatus.Started) throw new InvalidOperationException("The sub-transaction has not started.");
            _document.EndScope(this, true);
            _status = TransactionStatus.RolledBack;
            return _status;
        }

        void Document.ITransactionScope.RollBackFromOutside() => RollBack();

        /// <summary>An open sub-transaction that is disposed is rolled back.</summary>
        public void Dispose()
        {
            if (_status == TransactionStatus.Started && _document.IsScopeOpen(this)) RollBack();
        }
    }

    public partial class TransactionGroup : IDisposable, Document.ITransactionScope
    {
        private readonly Document _document;
        private string _name;
        private TransactionStatus _status = TransactionStatus.Uninitialized;

        public TransactionGroup(Document document) : this(document, null) { }

        public TransactionGroup(Document document, string name)
        {
            _document = document ?? throw new ArgumentNullException(nameof(document));
            _name = name;
        }

        public bool IsValidObject => true;

        public string GetName() => _name ?? string.Empty;

        public void SetName(string name) => _name = name;

        public TransactionStatus GetStatus() => _status;

        public bool HasStarted() => _status == TransactionStatus.Started;

        public bool HasEnded() => _status == TransactionStatus.Committed || _status == TransactionStatus.RolledBack;

        public TransactionStatus Start(string name)
        {
            _name = name;
            return Start();
        }

        public TransactionStatus Start()
        {
            if (_status == TransactionStatus.Started) throw new InvalidOperationException("The transaction group has already started.");
            if (_document.OpenTransaction != null)
                throw new InvalidOperationException("A transaction group cannot start while a transaction is open.");
            _document.BeginScope(this);
            _status = TransactionStatus.Started;
            return _status;
        }

        /// <summary>Keeps the changes of the transactions committed inside it.</summary>
        public TransactionStatus Commit() => End(false);

        /// <summary>Keeps the changes, merged into one undo entry under the group's name.</summary>
        public TransactionStatus Assimilate() => End(false);

        /// <summary>Undoes the changes of every transaction committed inside it.</summary>
        public TransactionStatus RollBack() => End(true);

        private TransactionStatus End(bool rollBack)
        {
            if (_status != TransactionStatus.Started) throw new InvalidOperationException("The transaction group has not started.");
            if (!rollBack && _document.InnermostScopeOwner != this)
                throw new InvalidOperationException("A transaction is still open inside this group.");
            _document.EndScope(this, rollBack);
            _status = rollBack ? TransactionStatus.RolledBack : TransactionStatus.Committed;
            return _status;
        }

        void Document.ITransactionScope.RollBackFromOutside() => RollBack();

        /// <summary>An open group that is disposed is rolled back.</summary>
        public void Dispose()
        {
            if (_status == TransactionStatus.Started && _document.IsScopeOpen(this)) RollBack();
        }
    }
}
