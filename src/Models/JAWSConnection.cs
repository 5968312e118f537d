/*
 * Connects the viewer to the screen reader: registers the communicator as the screen reader's
 * callback, answers whether the screen reader still runs, and on Dispose unregisters the callback
 * and releases the screen reader.
 */
using System;
using System.Runtime.InteropServices;
using FSLogging;
using FusionInterface;

namespace BrailleAndTextViewer.Models
{
    /// <summary>
    /// Connect must succeed before SetNotificationCallback or IsAlive do anything, since both check
    /// m_connected first; Dispose may be called more than once.
    /// </summary>
    internal class JAWSConnection : IDisposable
    {
        /// <summary>
        /// Set only after Connect has built the screen reader object, and cleared again by Dispose.
        /// </summary>
        private bool m_connected = false;
        private bool m_disposed = false;
        /// <summary>
        /// Null until Connect succeeds and again after Dispose.
        /// </summary>
        private ScreenReaderApplicationClass m_screenReader;

        public bool Connect()
        {
            try
            {
                Logging.FSLog(Logger.FusionCommunication, "Connecting to the screen reader...");
                // If this constructor throws, m_connected keeps its earlier value and Connect
                // returns false.
                m_screenReader = new ScreenReaderApplicationClass();
            }
            catch (Exception ex)
            {
                Logging.FSLogError(Logger.FusionCommunication, $"Exception occured while attempting to connect to the screen reader: {ex.Message}");
                return false;
            }

            Logging.FSLog(Logger.FusionCommunication, "Successfully connected to the screen reader.");
            m_connected = true;
            return true;
        }

        public bool SetNotificationCallback(IBrailleAndTextViewerNotification2 notifyCallback)
        {
            // Null is rejected before the connection check, so this method cannot clear the
            // callback; Dispose does that by passing null straight to the screen reader.
            if (notifyCallback == null)
            {
                Logging.FSLogError(Logger.FusionCommunication, "Notification interface cannot be null.");
                return false;
            }

            if (!m_connected)
            {
                Logging.FSLogError(Logger.FusionCommunication, "No screen reader connection.");
                return false;
            }

            try
            {
                // A failure here is logged and reported as false, and the connection itself stays
                // marked as open.
                m_screenReader.SetBrailleAndTextViewerNotification(notifyCallback);
                Logging.FSLog(Logger.FusionCommunication, "Successfully set the screen reader notification interface.");
            }
            catch (Exception ex)
            {
                Logging.FSLogError(Logger.FusionCommunication, $"Exception occured while attempting to set the screen reader notification: {ex.Message}");
                return false;
            }

            return true;
        }

        /// <summary>
        /// False once the screen reader has stopped running, or when it can no longer be asked.
        /// </summary>
        public bool IsAlive()
        {
            if (!m_connected)
            {
                return false;
            }

            try
            {
                // Any exception from this query is logged and falls through to false, the same
                // answer as a stopped screen reader.
                return m_screenReader.IsRunning;
            }
            catch (Exception ex)
            {
                Logging.FSLogError(Logger.FusionCommunication, $"Failed asking whether the screen reader is running: {ex.Message}");
            }

            return false;
        }

        public void Dispose()
        {
            if (m_disposed)
            {
                return;
            }

            if (m_connected)
            {
                try
                {
                    Logging.FSLog(Logger.FusionCommunication, "Disconnecting from the screen reader...");
                    // The callback is cleared while m_screenReader is still held, because after
                    // the release below there is no object left to clear it on.
                    m_screenReader.SetBrailleAndTextViewerNotification(null);

                    // The screen reader is a COM server on Windows; a managed stand-in is simply dropped.
                    if (Marshal.IsComObject(m_screenReader))
                    {
                        Marshal.FinalReleaseComObject(m_screenReader);
                    }
                }
                catch (Exception ex)
                {
                    Logging.FSLogError(Logger.FusionCommunication, $"Exception occured while attempting to disconnect from the screen reader: {ex.Message}");
                }

                // Reset even when the calls above threw, so IsAlive and SetNotificationCallback
                // report false from now on.
                m_screenReader = null;
                m_connected = false;
            }

            m_disposed = true;
        }
    }
}
