/*
 * Sends usage data points through the telemetry client. Start opens the client and notes the UTC
 * start time. Stop submits a Session point with start, end and duration, then shuts the client
 * down. Every public call catches and logs its own exceptions, so telemetry failures never reach
 * callers.
 */
using FSLogging;
using JAWSManagedTelemetryClient;
using ManagedTelemetryClient;
using BrailleAndTextViewer.Services;

namespace BrailleAndTextViewer.Telemetry
{
	class TelemetryCommunicator : ITelemetryService
	{
		private const string DataPointName = "BrailleAndTextViewer";
		private const string ComponentKey = "Component";
		/// <summary>
		/// Maps each component to the data point name. A component missing here throws
		/// KeyNotFoundException inside Submit, where it is logged.
		/// </summary>
		private static readonly Dictionary<TelemetryComponent, string> ComponentNames = new()
		{
			{ TelemetryComponent.Session, "Session" },
			{ TelemetryComponent.General, "General" }
		};

		private JAWSTelemetryClient m_client;
		private DateTime m_sessionStartTime;

		/// <summary>
		/// Must run before Stop. Otherwise the start time is DateTime's default and the duration is
		/// measured from year 1.
		/// </summary>
		public void Start()
		{
			try
			{
				Logging.FSLog(Logger.General, "Starting telemetry...");
				m_client = new JAWSTelemetryClient();
				m_client.Initialize();
				m_sessionStartTime = DateTime.UtcNow;
			}
			catch (Exception ex)
			{
				Logging.FSLogError(Logger.General, $"Error starting telemetry: {ex.Message}");
			}
		}

		public void Stop()
		{
			try
			{
				var sessionEndTime = DateTime.UtcNow;
				var duration = sessionEndTime - m_sessionStartTime;
				// Values are formatted with ToString, so their text follows the current culture.
				var keyValuePairs = new List<Tuple<string, string>>
				{
					Tuple.Create("StartTime", m_sessionStartTime.ToString()),
					Tuple.Create("EndTime", sessionEndTime.ToString()),
					Tuple.Create("Duration", duration.ToString())
				};
				// Submitted before Uninitialize so the session point still goes through an
				// initialized client.
				Submit(TelemetryComponent.Session, keyValuePairs);

				m_client.Uninitialize();
			}
			catch (Exception ex)
			{
				Logging.FSLogError(Logger.General, $"Error stopping telemetry: {ex.Message}");
			}
		}

		public void Submit(TelemetryComponent component)
		{
			Submit(component, null);
		}

		/// <summary>
		/// An empty or null key sends a bare data point and drops the value.
		/// </summary>
		public void Submit(TelemetryComponent component, string key, string value)
		{
			if (string.IsNullOrEmpty(key))
			{
				Submit(component, null);
				return;
			}

			Submit(component, new List<Tuple<string, string>> { Tuple.Create(key, value) });
		}

		public void Submit(TelemetryComponent component, IEnumerable<Tuple<string, string>> keyValuePairs)
		{
			try
			{
				var name = ComponentNames[component];

				// With no pairs, the point carries only its name and no Component attribute.
				if (keyValuePairs == null || !keyValuePairs.Any())
				{
					TelemetryDataPoint.Submit(name);
					return;
				}

				// The Component attribute always comes first, followed by the caller's pairs in
				// order.
				List<TelemetryAttribute> attributes = new() { new TelemetryAttribute(ComponentKey, name) };
				foreach (var keyValuePair in keyValuePairs)
				{
					attributes.Add(new TelemetryAttribute(keyValuePair.Item1, keyValuePair.Item2));
				}

				TelemetryDataPoint.Submit(name, attributes);
			}
			catch (Exception ex)
			{
				Logging.FSLogError(Logger.General, $"Error submitting telemetry: {ex.Message}");
			}
		}

	}
}
