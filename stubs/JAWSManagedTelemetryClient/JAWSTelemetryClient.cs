/*
 * Stand-in for the telemetry client; there is no telemetry server here. Between Initialize and
 * Uninitialize, TelemetryDataPoint records what is submitted.
 */
using ManagedTelemetryClient;

namespace JAWSManagedTelemetryClient
{
    public class JAWSTelemetryClient
    {
        public void Initialize()
        {
            TelemetryDataPoint.IsRecording = true;
        }

        public void Uninitialize()
        {
            TelemetryDataPoint.IsRecording = false;
        }
    }
}
