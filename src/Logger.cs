/*
 * Declares the app's event source and the named subcomponents that logging calls pass to tag each
 * message by area; all of them hang off the one shared Base instance.
 */
using System.Diagnostics.Tracing;
using FSLogging;

namespace BrailleAndTextViewer
{
	/// <summary>
	/// The Name and Guid identify this provider to tracing tools.
	/// </summary>
	[EventSource(Name = "BrailleAndTextViewer", Guid = "2D7FC470-B383-47EE-B33A-47B85383DC29")]
	class Logger : LogComponent
	{
		public static Logger Base = new Logger();

		public static LogSubcomponent General = new LogSubcomponent(Base, id: 1, "General");
		public static LogSubcomponent AppBar = new LogSubcomponent(Base, id: 2, "AppBar");
		public static LogSubcomponent FusionCommunication = new LogSubcomponent(Base, id: 3, "FusionCommunication");
		public static LogSubcomponent FusionSettings = new LogSubcomponent(Base, id: 4, "FusionSettings");
		public static LogSubcomponent FusionRendering = new LogSubcomponent(Base, id: 5, "FusionRendering");
	}
}
