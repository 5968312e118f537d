/*
 * The parts of the viewer that telemetry data points are named after.
 */
namespace BrailleAndTextViewer.Services
{
    public enum TelemetryComponent
    {
        Session,
        General
    }
}
