// Stand-in for the analytics service client (GA4): it receives the add-in's events and keeps
// them in memory; no run sends anything off this machine.
using System.Collections.Generic;

namespace SolleRen.DataAnalytics.GoogleAnalytics
{
    public static class Ga4Helper
    {
        private static readonly List<TelemetryEvent> Pending = new List<TelemetryEvent>();
        private static readonly List<TelemetryEvent> Sent = new List<TelemetryEvent>();

        /// <summary>The application the events are tracked for; null until tracking is initialized.</summary>
        public static string AppName { get; private set; }

        /// <summary>Events handed over by SendEvents, oldest first.</summary>
        public static IReadOnlyList<TelemetryEvent> SentEvents => Sent;

        public static void InitializeGA4Tracking(string userId, string measurementId, string apiSecret, string appReleaseVersion, string appName, string appVersion)
        {
            AppName = appName;
        }

        /// <summary>Queues a command event: its label, its result and one more value.</summary>
        public static void SendCommandEventToGa(string label, string result, string value)
        {
            Pending.Add(TelemetryEvent.Create(label, result + "/" + value, 1));
        }

        /// <summary>Hands the queued events to the service (here: the in-memory list).</summary>
        public static void SendEvents()
        {
            Sent.AddRange(Pending);
            Pending.Clear();
        }
    }
}
