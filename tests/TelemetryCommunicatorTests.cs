/*
 * The session data point that telemetry submits when the viewer stops.
 */
using BrailleAndTextViewer.Telemetry;
using ManagedTelemetryClient;

namespace BrailleAndTextViewer.Tests
{
    public class TelemetryCommunicatorTests
    {
        [Fact]
        public void StartThenStopSubmitsTheSessionPoint()
        {
            var telemetry = new TelemetryCommunicator();

            telemetry.Start();
            telemetry.Stop();

            // Submitted copies a static log that all tests share, so this takes the latest Session
            // point; Stop must submit it before uninitializing, since Submit throws on an
            // uninitialized client.
            var session = TelemetryDataPoint.Submitted.Last(point => point.Name == "Session");
            Assert.Equal(new[] { "Component", "StartTime", "EndTime", "Duration" }, session.Attributes.Select(attribute => attribute.Key));
            Assert.Equal("Session", session.Attributes[0].Value);
            // Duration is written as a parsable TimeSpan and is not negative when Start and Stop
            // run back to back.
            Assert.True(TimeSpan.Parse(session.Attributes[3].Value) >= TimeSpan.Zero);
        }
    }
}
