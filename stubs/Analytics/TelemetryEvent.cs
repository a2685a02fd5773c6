// Stand-in for the analytics service client: one event as the service would receive it.
namespace SolleRen.DataAnalytics
{
    public class TelemetryEvent
    {
        private TelemetryEvent(string name, string label, int value)
        {
            Name = name;
            Label = label;
            Value = value;
        }

        public string Name { get; }
        public string Label { get; }
        public int Value { get; }

        public static TelemetryEvent Create(string name, string label, int value)
        {
            return new TelemetryEvent(name, label, value);
        }
    }
}
