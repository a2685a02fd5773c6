// Stand-in for Revit's API: failures (warnings and errors) posted to a document and handled when the transaction
// commits, through the failures preprocessor set in the transaction's FailureHandlingOptions.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum FailureSeverity
    {
        None = 0,
        Warning = 1,
        Error = 2,
        DocumentCorruption = 3,
    }

    public enum FailureProcessingResult
    {
        Continue = 0,
        ProceedWithCommit = 1,
        WaitForUserInput = 2,
        ProceedWithRollBack = 3,
    }

    public interface IFailuresPreprocessor
    {
        FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor);
    }

    public partial class FailureHandlingOptions : APIObject
    {
        private IFailuresPreprocessor _preprocessor;
        private bool _clearAfterRollback;

        internal FailureHandlingOptions() { }

        public IFailuresPreprocessor GetFailuresPreprocessor() => _preprocessor;

        public FailureHandlingOptions SetFailuresPreprocessor(IFailuresPreprocessor preprocessor)
        {
            _preprocessor = preprocessor;
            return this;
        }

        public bool GetClearAfterRollback() => _clearAfterRollback;

        public FailureHandlingOptions SetClearAfterRollback(bool clearAfterRollback)
        {
            _clearAfterRollback = clearAfterRollback;
            return this;
        }

        internal FailureHandlingOptions Copy() =>
            new FailureHandlingOptions { _preprocessor = _preprocessor, _clearAfterRollback = _clearAfterRollback };
    }

    public partial class FailureDefinitionId : IEquatable<FailureDefinitionId>
    {
        public FailureDefinitionId(Guid guid) { Guid = guid; }

        public Guid Guid { get; }

        public bool Equals(FailureDefinitionId other) => !(other is null) && other.Guid == Guid;
        public override bool Equals(object obj) => Equals(obj as FailureDefinitionId);
        public override int GetHashCode() => Guid.GetHashCode();
    }

    /// <summary>A kind of failure: its severity and text, registered once per session.</summary>
    public partial class FailureDefinition : APIObject
    {
        private static readonly Dictionary<FailureDefinitionId, FailureDefinition> Registry = new Dictionary<FailureDefinitionId, FailureDefinition>();

        private FailureDefinition(FailureDefinitionId id, FailureSeverity severity, string messageString)
        {
            Id = id;
            Severity = severity;
            MessageString = messageString;
        }

        public FailureDefinitionId Id { get; }
        public FailureSeverity Severity { get; }
        public string MessageString { get; }

        public static FailureDefinition CreateFailureDefinition(FailureDefinitionId id, FailureSeverity severity, string messageString)
        {
            if (id == null) throw new ArgumentNullException(nameof(id));
            lock (Registry)
            {
                if (Registry.ContainsKey(id)) throw new ArgumentException("The failure definition is already registered.", nameof(id));
                var definition = new FailureDefinition(id, severity, messageString ?? string.Empty);
                Registry.Add(id, definition);
                return definition;
            }
        }

        internal static FailureDefinition Find(FailureDefinitionId id)
        {
            lock (Registry) return Registry.TryGetValue(id, out var definition) ? definition : null;
        }
    }

    public partial class FailureMessage : APIObject
    {
        private readonly List<ElementId> _failingElements = new List<ElementId>();

        public FailureMessage(FailureDefinitionId id)
        {
            FailureDefinitionId = id ?? throw new ArgumentNullException(nameof(id));
            var definition = FailureDefinition.Find(id) ?? throw new ArgumentException("The failure definition is not registered.", nameof(id));
            Severity = definition.Severity;
            DescriptionText = definition.MessageString;
        }

        public FailureDefinitionId FailureDefinitionId { get; }
        internal FailureSeverity Severity { get; }
        internal string DescriptionText { get; }
        internal IList<ElementId> FailingElements => _failingElements;

        public FailureMessage SetFailingElement(ElementId id)
        {
            _failingElements.Add(id);
            return this;
        }

        public FailureMessage SetFailingElements(ICollection<ElementId> ids)
        {
            _failingElements.AddRange(ids);
            return this;
        }

        public ICollection<ElementId> GetFailingElements() => _failingElements.ToList();
    }

    public partial class FailureMessageKey : APIObject
    {
        internal FailureMessageKey(int number) { Number = number; }

        internal int Number { get; }
    }

    public partial class FailureMessageAccessor : APIObject
    {
        internal FailureMessageAccessor(FailureMessage message) { Message = message; }

        internal FailureMessage Message { get; }

        public FailureDefinitionId GetFailureDefinitionId() => Message.FailureDefinitionId;
        public FailureSeverity GetSeverity() => Message.Severity;
        public string GetDescriptionText() => Message.DescriptionText;
        public ICollection<ElementId> GetFailingElementIds() => Message.FailingElements.ToList();
        public bool HasResolutions() => false;
    }

    /// <summary>The failures of a transaction that is committing, as its failures preprocessor sees them.</summary>
    public partial class FailuresAccessor : APIObject
    {
        private readonly Document _document;
        private readonly string _transactionName;
        private readonly List<FailureMessage> _messages;

        internal FailuresAccessor(Document document, string transactionName, List<FailureMessage> messages)
        {
            _document = document;
            _transactionName = transactionName;
            _messages = messages;
        }

        public Document GetDocument() => _document;

        public string GetTransactionName() => _transactionName;

        public IList<FailureMessageAccessor> GetFailureMessages() =>
            _messages.Select(m => new FailureMessageAccessor(m)).ToList();

        public IList<FailureMessageAccessor> GetFailureMessages(FailureSeverity severity) =>
            _messages.Where(m => m.Severity == severity).Select(m => new FailureMessageAccessor(m)).ToList();

        /// <summary>The highest severity among the failures left.</summary>
        public FailureSeverity GetSeverity() => _messages.Count == 0 ? FailureSeverity.None : _messages.Max(m => m.Severity);

        public void DeleteWarning(FailureMessageAccessor failure)
        {
            if (failure == null) throw new ArgumentNullException(nameof(failure));
            if (failure.Message.Severity != FailureSeverity.Warning) throw new InvalidOperationException("The failure is not a warning.");
            _messages.Remove(failure.Message);
        }

        public void DeleteAllWarnings() => _messages.RemoveAll(m => m.Severity == FailureSeverity.Warning);
    }

    public partial class Document
    {
        /// <summary>Posts a failure to the open transaction; it is handled when the transaction commits.</summary>
        public FailureMessageKey PostFailure(FailureMessage failure)
        {
            if (failure == null) throw new ArgumentNullException(nameof(failure));
            EnsureModifiable();
            PendingFailures.Add(failure);
            return new FailureMessageKey(PendingFailures.Count);
        }
    }
}
