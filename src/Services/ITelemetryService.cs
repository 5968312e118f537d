/*
 * Submits usage data points, named by component, with optional key and value pairs.
 */
namespace BrailleAndTextViewer.Services
{
    internal interface ITelemetryService
    {
        void Submit(TelemetryComponent component);
        void Submit(TelemetryComponent component, string key, string value);
        void Submit(TelemetryComponent component, IEnumerable<Tuple<string, string>> keyValuePairs);
    }
}
