/*
 * Scans each argument for a debug switch or a display mode switch, sets Debug or DisplayMode on
 * the instance, and returns false when a mode name is unknown or parsing throws, so startup can
 * stop.
 */
using System;
using System.Text.RegularExpressions;
using BrailleAndTextViewer.Shared;
using FSLogging;

namespace BrailleAndTextViewer
{
	///<summary>
	///Used to parse the command line arguments provided to this application.
	/// Supports the following arguments:
	/// /debug -- Show the user a message box debugger when loading. This can be useful to attach a debugger with to see
	/// what is being parsed and to avoid race conditions.
	/// /mode:[name] -- Change the display mode to the named display mode. Hidden indicates that this viewer will
	/// render through the Fusion renderer.
	///</summary>
	class CommandLine
	{
		///<summary>If the app should spawn a message box debugger allowing the user to attach their debugger.</summary>
		public bool Debug { get; set; } = false;

		///<summary>The determined viewer display mode.</summary>
		public DisplayMode DisplayMode { get; set; }

		/// <summary>Parse the command line arguments for behavior modification.</summary>
		/// <param name="args">The arguments.</param>
		/// <returns>Indicates if the command line was parsed successfully.</returns>
		public bool Parse(string[] args)
		{
			try
			{
				var debugRegex = new Regex(@"^[/-]debug$", RegexOptions.IgnoreCase);
				// Group 1 captures only the letters after the colon, so "/mode:Hidden" and
				// "-MODE:hidden" both yield a name for the enum lookup.
				var modeRegex = new Regex(@"[/-]mode:([a-zA-Z]+)", RegexOptions.IgnoreCase);
				foreach (var arg in args)
				{
					var debugMatch = debugRegex.Match(arg);
					// An argument is tested for a mode only when it is not a debug switch. The debug
					// switch must be the whole argument, so a program path that holds "-debug" is
					// not one; the mode pattern is not anchored and matches anywhere in an argument.
					if (debugMatch.Success)
					{
						Debug = true;
					}
					else if (modeRegex.Match(arg) is var modeMatch && modeMatch.Success)
					{
						var modeName = modeMatch.Groups[1].Value;
						// If several mode arguments are given, the last valid one wins.
						if (Enum.TryParse<DisplayMode>(modeName, ignoreCase: true, out var mode))
						{
							DisplayMode = mode;
						}
						else
						{
							Logging.FSLogError(Logger.General, $"Invalid mode argument: {modeName}");
							// One unknown mode name stops the scan at once, even if later
							// arguments are valid.
							return false;
						}
					}
				}
			}
			catch (Exception e)
			{
				Logging.FSLogError(Logger.General, $"Error while parsing command line: {e.Message}");
				return false;
			}
			return true;
		}
	}
}
