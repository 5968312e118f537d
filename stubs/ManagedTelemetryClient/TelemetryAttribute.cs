/*
 * Stand-in for the telemetry client: one key and value carried by a data point.
 */
namespace ManagedTelemetryClient
{
    public class TelemetryAttribute
    {
        public TelemetryAttribute(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; }

        public string Value { get; }
    }
}
