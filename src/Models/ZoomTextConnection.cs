/*
 * Wraps one COM application object and its viewer notification interface, with three flags
 * tracking connected, enabled and disposed state. Calls are expected in this order: Connect,
 * IsReady polling, SetNotificationCallback, Enable, then any number of ImageReady, HeightChanged
 * and PositionChanged calls. Those last three log and return unless the object is both connected
 * and enabled. Dispose disconnects, which disables the viewer, clears the callback and releases
 * the COM object. Exceptions from the COM calls are caught and logged, and results come back only
 * as return values.
 */
using System;
using System.Runtime.InteropServices;
using BrailleAndTextViewer.Shared;
using FSLogging;
using FusionInterface;

namespace BrailleAndTextViewer.Models
{
    internal class ZoomTextConnection : IDisposable
    {
        /// <summary>
        /// Set only after both the application object and the notification interface were obtained.
        /// It gates Disconnect, Dispose and the three notification methods.
        /// </summary>
        private bool m_connected = false;
        private bool m_disposed = false;
        /// <summary>
        /// True between a successful Enable and a successful Disable, and it stops the viewer from
        /// being enabled twice.
        /// </summary>
        private bool m_enabled = false;
        private FusionApplication2Class m_zoomText;
        private IFusionNotifyBrailleAndTextViewer2 m_zoomTextNotify;

        public bool Connect()
        {
            try
            {
                Logging.FSLog(Logger.FusionRendering, "Connecting to ZoomText...");

                // Creating the class creates the COM object. A failure here, such as an
                // unregistered class, throws and is caught below.
                m_zoomText = new FusionApplication2Class();
                if (m_zoomText == null)
                {
                    Logging.FSLogError(Logger.FusionRendering, "Failed to connect to ZoomText.");
                    return false;
                }

                // An as cast on a COM object queries for the interface and gives null when it
                // isn't supported. Both fields then refer to the same underlying object.
                m_zoomTextNotify = m_zoomText as IFusionNotifyBrailleAndTextViewer2;
                if (m_zoomTextNotify == null)
                {
                    Logging.FSLogError(Logger.FusionRendering, "Failed to query ZoomText for Fusion notification interface.");
                    return false;
                }
            }
            catch (Exception ex)
            {
                Logging.FSLogError(Logger.FusionRendering, $"Exception occured while attempting to connect to ZoomText: {ex.Message}");
                return false;
            }

            Logging.FSLog(Logger.FusionRendering, "Successfully connected to ZoomText.");
            m_connected = true;
            return true;
        }

        public void Disconnect()
        {
            if (!m_connected)
            {
                Logging.FSLogWarning(Logger.FusionRendering, "Can't disconnect: not connected.");
                return;
            }

            try
            {
                Logging.FSLog(Logger.FusionRendering, "Disconnecting from ZoomText...");

                // Disable runs before the callback is cleared, so the application is told the
                // viewer is going away while the interface can still be used.
                if (m_zoomTextNotify != null)
                {
                    Disable();

                    m_zoomTextNotify.SetNotificationFromFusionCallback(null);
                    m_zoomTextNotify = null;
                }

                if (m_zoomText != null)
                {
                    // FinalReleaseComObject drops the runtime wrapper's reference count to zero,
                    // so the wrapper can't be used afterwards. m_zoomTextNotify refers to the same
                    // wrapper, which is why it was cleared first.
                    Marshal.FinalReleaseComObject(m_zoomText);
                    m_zoomText = null;
                }

                Logging.FSLog(Logger.FusionRendering, "Successfully disconnected from ZoomText.");
            }
            catch (Exception ex)
            {
                Logging.FSLogError(Logger.FusionRendering, $"Exception occured while attempting to disconnect from ZoomText: {ex.Message}");
            }

            // Reset even when a step above threw, so a second Disconnect only logs a warning.
            m_connected = false;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Makes disposal idempotent, so a second call does nothing.
            if (m_disposed)
            {
                return;
            }

            // Clean up managed objects
            if (disposing && m_connected)
            {
                // Skipped when Connect never succeeded, which avoids Disconnect's not-connected
                // warning.
                Disconnect();
            }

            m_disposed = true;
        }

        public bool Enable(WindowPosition windowPosition, int height)
        {
            // Returns false on a repeat call even though the viewer is enabled, so callers must
            // track enablement themselves, as the notifier loop does with its own flag.
            if (m_enabled)
            {
                Logging.FSLogWarning(Logger.FusionRendering, "Skipping Enable: already enabled.");
                return false;
            }

            try
            {
                var converted = FusionTypeConverter.ConvertWindowPosition(windowPosition);
                // m_enabled is set only if this call returns without throwing. On an exception it
                // stays false and Enable returns false. Calling Enable before Connect fails the
                // same way, because the interface is null.
                m_zoomTextNotify.OnBrailleAndTextViewerEnabled(converted, height);
                m_enabled = true;
            }
            catch (Exception ex)
            {
                Logging.FSLogError(Logger.FusionRendering, $"Exception occured while attempting to Enable BTViewer: {ex.Message}");
            }

            return m_enabled;
        }

        public void Disable()
        {
            // If the disable call below throws, m_enabled stays true and a later Disable tries
            // again.
            if (!m_enabled)
            {
                Logging.FSLogWarning(Logger.FusionRendering, "Skipping Disable: already disabled.");
                return;
            }

            try
            {
                m_zoomTextNotify.OnBrailleAndTextViewerDisabled();
                m_enabled = false;
            }
            catch (Exception ex)
            {
                Logging.FSLogError(Logger.FusionRendering, $"Exception occured while attempting to Disable BTViewer: {ex.Message}");
            }
        }

        public bool IsReady()
        {
            // The status is passed by reference and starts at the enum default. Only BTVFS_Ready
            // counts as ready, and any exception, including a call made before Connect, gives
            // false, so the caller keeps polling.
            BTViewerFusionStatus fusionStatus = default;
            try
            {
                m_zoomTextNotify.OnBrailleAndTextViewerRequestStatus(ref fusionStatus);
                return fusionStatus == BTViewerFusionStatus.BTVFS_Ready;
            }
            catch (Exception ex)
            {
                Logging.FSLogError(Logger.FusionRendering, $"Failed trying to request Fusion status: {ex.Message}");
            }

            return false;
        }

        public void ImageReady(byte[] bitmapData)
        {
            // Drops the call with an error log instead of throwing, so the notifier loop keeps
            // running. Exceptions from the COM call are also logged and swallowed.
            if (!m_connected || !m_enabled)
            {
                Logging.FSLogError(Logger.FusionRendering, "Invalid operation: no ZoomText connection or viewer not enabled.");
                return;
            }

            try
            {
                m_zoomTextNotify.OnBrailleAndTextViewerImageReady(bitmapData);
            }
            catch (Exception ex)
            {
                Logging.FSLogError(Logger.FusionRendering, $"Error while notifying ImageReady: {ex.Message}");
            }
        }

        public void HeightChanged(int height)
        {
            if (!m_connected || !m_enabled)
            {
                Logging.FSLogError(Logger.FusionRendering, "Invalid operation: no ZoomText connection or viewer not enabled.");
                return;
            }

            try
            {
                Logging.FSLog(Logger.FusionRendering, $"Notifying Fusion of HeightChanged: {height}");
                m_zoomTextNotify.OnBrailleAndTextViewerHeightChanged(height);
            }
            catch (Exception ex)
            {
                Logging.FSLogError(Logger.FusionRendering, $"Error while notifying HeightChanged: {ex.Message}");
            }
        }

        public void PositionChanged(WindowPosition windowPosition)
        {
            if (!m_connected || !m_enabled)
            {
                Logging.FSLogError(Logger.FusionRendering, "Invalid operation: no ZoomText connection or viewer not enabled.");
                return;
            }

            try
            {
                Logging.FSLog(Logger.FusionRendering, $"Notifying Fusion of PositionChanged: {windowPosition}");
                // Converted on each call, as Enable does, before it is passed to the COM
                // interface.
                var converted = FusionTypeConverter.ConvertWindowPosition(windowPosition);
                m_zoomTextNotify.OnBrailleAndTextViewerPositionChanged(converted);
            }
            catch (Exception ex)
            {
                Logging.FSLogError(Logger.FusionRendering, $"Error while notifying PositionChanged: {ex.Message}");
            }
        }

        public bool SetNotificationCallback(IBrailleAndTextViewerFusionNotification notifyCallback)
        {
            // Both checks return false before any COM call, and a false result makes the renderer
            // request shutdown.
            if (notifyCallback == null)
            {
                Logging.FSLogError(Logger.FusionCommunication, "Notification interface cannot be null.");
                return false;
            }

            if (m_zoomTextNotify == null)
            {
                Logging.FSLogError(Logger.FusionCommunication, "No ZoomText notification interface.");
                return false;
            }

            try
            {
                // Disconnect later passes null through this same method to unregister the
                // callback.
                m_zoomTextNotify.SetNotificationFromFusionCallback(notifyCallback);
                Logging.FSLog(Logger.FusionCommunication, "Successfully set ZoomText notification interface.");
            }
            catch (Exception ex)
            {
                Logging.FSLogError(Logger.FusionCommunication, $"Exception occured while attempting to set ZoomText notification: {ex.Message}");
                return false;
            }

            return true;
        }
    }
}
