// Stand-in for Revit's API: failures (warnings and errors) handled when a transaction commits, through the failures
// preprocessor set in the transaction's FailureHandlingOptions. Nothing posts failures to the stand-in.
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

        internal FailureHandlingOptions() { }

        public IFailuresPreprocessor GetFailuresPreprocessor() => _preprocessor;

        public FailureHandlingOptions SetFailuresPreprocessor(IFailuresPreprocessor preprocessor)
        {
            _preprocessor = preprocessor;
            return this;
        }

        internal FailureHandlingOptions Copy() =>
            new FailureHandlingOptions { _preprocessor = _preprocessor };
    }

    public partial class FailureMessage : APIObject
    {
        private readonly List<ElementId> _failingElements = new List<ElementId>();

        internal FailureSeverity Severity { get; }
        internal string DescriptionText { get; }
        internal IList<ElementId> FailingElements => _failingElements;
    }

    public partial class FailureMessageAccessor : APIObject
    {
        internal FailureMessageAccessor(FailureMessage message) { Message = message; }

        internal FailureMessage Message { get; }

        public FailureSeverity GetSeverity() => Message.Severity;
        public string GetDescriptionText() => Message.DescriptionText;
        public ICollection<ElementId> GetFailingElementIds() => Message.FailingElements.ToList();
    }

    /// <summary>The failures of a transaction that is committing, as its failures preprocessor sees them.</summary>
    public partial class FailuresAccessor : APIObject
    {
        private readonly Document _document;
        private readonly List<FailureMessage> _messages;

        internal FailuresAccessor(Document document, List<FailureMessage> messages)
        {
            _document = document;
            _messages = messages;
        }

        public Document GetDocument() => _document;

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
    }
}
