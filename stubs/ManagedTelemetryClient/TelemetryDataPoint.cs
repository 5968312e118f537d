/*
 * Stand-in for the telemetry client; there is no telemetry server here. Each point submitted
 * through an initialized client is recorded, with its name and its attributes in order, where a
 * caller can read it back.
 */
namespace ManagedTelemetryClient
{
    public class TelemetryDataPoint
    {
        private static readonly List<TelemetryDataPoint> s_submitted = new List<TelemetryDataPoint>();

        private TelemetryDataPoint(string name, List<TelemetryAttribute> attributes)
        {
            Name = name;
            Attributes = attributes;
        }

        public string Name { get; }

        public IReadOnlyList<TelemetryAttribute> Attributes { get; }

        /// <summary>The points recorded so far, oldest first, in a list of its own.</summary>
        public static List<TelemetryDataPoint> Submitted
        {
            get
            {
                lock (s_submitted)
                {
                    return new List<TelemetryDataPoint>(s_submitted);
                }
            }
        }

        internal static bool IsRecording { get; set; }

        public static void Submit(string name)
        {
            Submit(name, new List<TelemetryAttribute>());
        }

        /// <summary>Throws when no client is initialized, as a client with no session does.</summary>
        public static void Submit(string name, List<TelemetryAttribute> attributes)
        {
            if (!IsRecording)
            {
                throw new InvalidOperationException("The telemetry client is not initialized.");
            }

            lock (s_submitted)
            {
                s_submitted.Add(new TelemetryDataPoint(name, new List<TelemetryAttribute>(attributes)));
            }
        }
    }
}
