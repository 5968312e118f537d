/*
 * Drives the viewer's lifetime. At startup it parses the command line, enforces a single running
 * instance, then starts telemetry and the host communicator and registers them with the service
 * locator. In Hidden mode it also starts a renderer. After that it shows the main window and has
 * the communicator produce its first message. Shutdown can be requested by the host communicator
 * or the renderer. On exit or on an unhandled exception, the same stop routine closes every
 * external connection that was started.
 */
using System;
using System.Threading;
using System.Windows;
using FSLogging;
using BrailleAndTextViewer.Models;
using BrailleAndTextViewer.Services;
using BrailleAndTextViewer.Shared;
using BrailleAndTextViewer.Telemetry;
using BrailleAndTextViewer.Views;

namespace BrailleAndTextViewer
{
	///<summary>
	/// Interaction logic for App.xaml
	/// This class will parse the command line arguments and will register
	/// dependencies appropriately. Under the /mode:Hidden display mode, we'll also
	/// register a renderer with fusion.
	///</summary>
	public partial class App : Application
	{
		///<summary>Command line arguments that have been provided to this application.</summary>
		///<remarks>
		/// Command line arguments should be parsed once during startup.
		///</remarks>
		readonly CommandLine m_commandLine = new CommandLine();

		///<summary>Dependency to facilitate all communication with fusion.</summary>
		FusionCommunicator m_fusionCommunicator = null;

		///<summary>Dependency to be utilized when rendering equivalent of braille to a hidden device.</summary>
		FusionRenderer m_fusionRenderer = null;

		///<summary>Main rendering window.</summary>
		MainWindow m_mainWindow = null;
		
		///<summary>Dependency to facilitate all communication with the telemetry server.</summary>
		TelemetryCommunicator m_telemetryCommunicator = null;

		///<summary>Mutex used to ensure that we're running in only one instance of the viewer at a time.</summary>
		Mutex m_singleInstanceMutex = null;

		///<summary>Event handler for when the application starts. This parses the command line, registers all
		/// dependencies and shows the main window.
		///</summary>
		///<param name="sender">Originating source notifying this event.</param>
		///<param name="e">Additional event information.</param>
		private void OnStartup(object sender, StartupEventArgs e)
		{
			// Attempt to log all unhandled exceptions, gracefully destroying the viewer prior to termination.
			AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;

			Logging.FSLogInformation(Logger.General, "Starting BrailleAndTextViewer app...");
			// The returned array includes the program path as its first element, so that element
			// is scanned along with the real arguments.
			if(!m_commandLine.Parse(Environment.GetCommandLineArgs()))
			{
				Logging.FSLogError(Logger.General, "Failed to parse command line. Shutting down...");
				// Shutdown still raises Exit, which stops connections; the null checks there cover
				// these early returns, where nothing has been created yet.
				Shutdown();
				return;
			}

			// We must check after parsing the command line to ensure that we're running in only one instance of the
			// viewer at a time so that accidental misconfiguration doesn't dump us into the desktop.
			if(!IsFirstInstance())
			{
				Logging.FSLogInformation(Logger.General, "Not first instance. Shutting down...");
				Shutdown();
				return;
			}

			// The message box blocks before any connection is opened, so a debugger can be
			// attached with nothing yet started.
			if(m_commandLine.Debug)
			{
				// Allow us to attach a debugger prior to doing any initialization work. 
				MessageBox.Show("OnStartup", "Debug");
			}

			// Telemetry is started and registered before the host communicator is built, so
			// telemetry is already running while the host connection comes up.
			m_telemetryCommunicator = new TelemetryCommunicator();
			m_telemetryCommunicator.Start();

			ServiceLocator.Register<ITelemetryService>(m_telemetryCommunicator);

			var dispatcher = new UIDispatcher();

			m_fusionCommunicator = new FusionCommunicator(dispatcher, m_commandLine.DisplayMode);
			m_fusionCommunicator.ShutdownRequested += OnShutdownRequested;
			m_fusionCommunicator.Start();

			// One communicator instance is registered under three interfaces, so every lookup for
			// messages, settings or settings events reaches the same object.
			ServiceLocator.Register<IFusionMessageService>(m_fusionCommunicator);
			ServiceLocator.Register<IFusionSettingsService>(m_fusionCommunicator);
			ServiceLocator.Register<IFusionSettingsEventTrigger>(m_fusionCommunicator);

			// Only Hidden mode creates and registers a renderer; in any other mode no
			// IFusionRenderer is registered.
			if(m_commandLine.DisplayMode == DisplayMode.Hidden)
			{
				m_fusionRenderer = new FusionRenderer(dispatcher);
				m_fusionRenderer.ShutdownRequested += OnShutdownRequested;
				m_fusionRenderer.Start();

				ServiceLocator.Register<IFusionRenderer>(m_fusionRenderer);
			}

			m_mainWindow = new MainWindow();
			// ForceHide is set before Show so the window is told to stay hidden in Hidden mode
			// from its first display.
			m_mainWindow.ForceHide = (m_commandLine.DisplayMode == DisplayMode.Hidden);
			m_mainWindow.Show();

			// Runs last, after every service is registered and the window is shown.
			m_fusionCommunicator.GenerateInitialMessage();
		}

		///<summary>Event handler for when a connected dependency has requested that the application shut down.</summary>
		private void OnShutdownRequested()
		{
			Shutdown();
		}

		///<summary>Event handler for when a shutdown has been requested and immediately before termination.</summary>
		///<param name="sender">Originating source notifying this event.</param>
		///<param name="e">Additional event information.</param>
		private void OnExit(object sender, ExitEventArgs e)
		{
			Logging.FSLogInformation(Logger.General, "Exiting BrailleAndTextViewer app...");
			// The null-conditional calls in the stop routine let this run safely whatever stage
			// startup reached.
			StopExternalConnections();
		}

		///<summary>Event handler for when an unhandled exception is available. This will attempt to gracefully shut
		/// down the application even when a critical error is encountered.
		///</summary>
		///<param name="sender">Originating source notifying this event.</param>
		///<param name="e">Additional event information.</param>
		private void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			Logging.FSLogFatal(Logger.General, $"A fatal, unhandled exception has occurred.");
			if(e.ExceptionObject is Exception exception)
			{
				Logging.FSLogFatal(Logger.General, $"Exception: {exception.Message}");
			}
			// Attempt to unregister the AppBar so that we're not affecting window displays after termination
			m_mainWindow?.Unregister();
			// Connections are stopped here as well because this handler runs when an unhandled
			// exception reaches the app domain.
			StopExternalConnections();
		}

		///<summary>Check if this instance of the application represents the first and only instance of the
		/// application.
		///</summary>
		///<returns>True if the singleton test passes or if there is an error obtaining the mutex.</returns>
		///<remarks>
		/// One bad scenario exists where our viewer is launched more than once. Fusion will miss scroll events
		/// to windows that aren't the reported active client window. When users launch more than one instance of
		/// our application, this means that our windows are no longer synchronized.
		/// 
		/// If an error occurs obtaining the mutex object, that's not a big deal. The Braille Window and Text
		/// Viewer scripts also have safe-guards for race conditions so that we're protected from multiple
		/// instances of a running viewer in most cases.
		///</remarks>
		private bool IsFirstInstance()
		{
			try
			{
				// The named mutex is shared across processes; firstInstance is true only when this
				// call created it. The mutex is kept in a field so it stays open while the app
				// runs.
				m_singleInstanceMutex = new Mutex(
					initiallyOwned: true,
					"NordaVo_BrailleAndTextViewer_mutex",
					out var firstInstance);
				return firstInstance;
			}
			catch(Exception e)
			{
				Logging.FSLogError(Logger.General, $"Error opening first instance mutex: {e.Message}");
				// Errors are logged and treated as a first instance, so startup goes on.
				return true;
			}
		}

		///<summary>Cease all active connections that can potentially attempt to perform work after the viewer
		/// termination has been at least partially completed.
		///</summary>
		private void StopExternalConnections()
		{
			// Each dependency is stopped only if it was created, in the order host communicator,
			// renderer, then telemetry.
			m_fusionCommunicator?.Stop();
			m_fusionRenderer?.Stop();
			m_telemetryCommunicator?.Stop();
		}
	}
}
