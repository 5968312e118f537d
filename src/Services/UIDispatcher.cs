/*
 * Queues work onto the application's UI thread and returns at once. Errors from queuing are
 * logged, not thrown.
 */
using System.Windows;
using FSLogging;

namespace BrailleAndTextViewer.Services
{
	internal class UIDispatcher : IDispatchService
	{
		/// <summary>
		/// Exceptions thrown by work itself surface later on the UI thread, not here.
		/// </summary>
		public void BeginInvoke(Action work)
		{
			try
			{
				// Use this method to run whatever needs to execute on the UI thread to let .NET defer until processing is complete.
				Application.Current.Dispatcher.BeginInvoke(work);
			}
			catch (Exception ex)
			{
				Logging.FSLogError(Logger.General, $"Error dispatching: {ex.Message}");
			}
		}
	}
}
