/*
 * Stand-in for the maker's logging library: one call a level, each writing the message through the
 * subcomponent's event source and to Trace.
 */
using System.Diagnostics.Tracing;

namespace FSLogging
{
    public static class Logging
    {
        public static void FSLog(LogSubcomponent subcomponent, string message)
        {
            subcomponent.Component.Log(subcomponent, EventLevel.Verbose, message);
        }

        public static void FSLogInformation(LogSubcomponent subcomponent, string message)
        {
            subcomponent.Component.Log(subcomponent, EventLevel.Informational, message);
        }

        public static void FSLogWarning(LogSubcomponent subcomponent, string message)
        {
            subcomponent.Component.Log(subcomponent, EventLevel.Warning, message);
        }

        public static void FSLogError(LogSubcomponent subcomponent, string message)
        {
            subcomponent.Component.Log(subcomponent, EventLevel.Error, message);
        }

        public static void FSLogFatal(LogSubcomponent subcomponent, string message)
        {
            subcomponent.Component.Log(subcomponent, EventLevel.Critical, message);
        }
    }
}
