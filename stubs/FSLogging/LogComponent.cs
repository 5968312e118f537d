/*
 * Stand-in for the maker's logging library: the event source that a program's logger derives from.
 * It writes each message as a self-describing event, tagged with its level and subcomponent name,
 * and to Trace.
 */
using System.Diagnostics;
using System.Diagnostics.Tracing;

namespace FSLogging
{
    public class LogComponent : EventSource
    {
        protected LogComponent()
            : base(EventSourceSettings.EtwSelfDescribingEventFormat)
        {
        }

        /// <summary>
        /// Writes one message through this event source and to Trace.
        /// </summary>
        internal void Log(LogSubcomponent subcomponent, EventLevel level, string message)
        {
            Write("Log", new EventSourceOptions { Level = level }, new { Subcomponent = subcomponent.Name, Message = message });
            Trace.WriteLine($"{level} {subcomponent.Name}: {message}");
        }
    }
}
