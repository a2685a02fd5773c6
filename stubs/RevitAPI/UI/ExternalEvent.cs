// Stand-in for Revit's API: external events, which let a modeless window run code in Revit's API context.
// The stand-in has no idle loop: Raise() runs the handler at once, with the session's application.
using System;
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.UI
{
    public enum ExternalEventRequest
    {
        Accepted = 0,
        Pending = 1,
        Denied = 2,
        TimedOut = 3,
    }

    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);
        string GetName();
    }

    public partial class ExternalEvent : IDisposable
    {
        private readonly IExternalEventHandler _handler;
        private bool _disposed;

        private ExternalEvent(IExternalEventHandler handler)
        {
            _handler = handler;
        }

        public static ExternalEvent Create(IExternalEventHandler handler)
        {
            if (handler == null) throw new ArgumentNullException(nameof(handler));
            return new ExternalEvent(handler);
        }

        public ExternalEventRequest Raise()
        {
            if (_disposed) return ExternalEventRequest.Denied;
            _handler.Execute(new UIApplication(Application.Session));
            return ExternalEventRequest.Accepted;
        }

        public void Dispose() => _disposed = true;
    }
}
