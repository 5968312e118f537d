/*
 * Passes render snapshots from the viewer to an external COM application on a dedicated notifier
 * thread. Render runs on the caller's thread: it stores the newest snapshot under a lock and
 * signals wait handles for position, height and image changes. The thread started by Start
 * connects through a ZoomTextConnection, polls until the application is ready and registers this
 * object as its callback. It then loops on those handles, pushing values from the current
 * snapshot. Stop sets the stop event and joins the thread, and setup or enable failures raise
 * ShutdownRequested through the dispatcher.
 */
using System;
using System.Threading;
using BrailleAndTextViewer.Services;
using BrailleAndTextViewer.Shared;
using FSLogging;
using FusionInterface;

namespace BrailleAndTextViewer.Models
{
    internal class FusionRenderer : IFusionRenderer, IBrailleAndTextViewerFusionNotification
    {
        /// <summary>
        /// Milliseconds that Stop waits for the notifier thread to exit before it logs the timeout
        /// and returns anyway.
        /// </summary>
        private const int NotifierThreadTimeout = 3000;
        /// <summary>
        /// Readiness is polled at most 30 times with 1500 ms between polls, so the thread gives up
        /// after 29 × 1.5 s = 43.5 s of sleeping, plus the time each poll takes.
        /// </summary>
        private const int MaxRetryCount = 30;
        private const int RetryWaitTime = 1500;

        private readonly IDispatchService m_dispatcher;
        private readonly Thread m_notifierThread;
        private RenderSnapshot m_currentSnapshot;
        /// <summary>
        /// Manual reset, so once Stop sets it the event stays signaled and any later wait on it
        /// returns at once.
        /// </summary>
        protected readonly ManualResetEvent m_notifierStopEvent = new ManualResetEvent(false);
        /// <summary>
        /// Auto-reset events coalesce: several Render calls before the thread wakes give a single
        /// wake-up, and the thread then reads only the newest snapshot.
        /// </summary>
        protected readonly AutoResetEvent m_notifierImageReadyEvent = new AutoResetEvent(false);
        protected readonly AutoResetEvent m_notifierHeightChangedEvent = new AutoResetEvent(false);
        protected readonly AutoResetEvent m_notifierPositionChangedEvent = new AutoResetEvent(false);
        private readonly object m_snapshotLock = new object();

        public FusionRenderer(IDispatchService dispatcher)
        {
            m_dispatcher = dispatcher ?? throw new ArgumentNullException(nameof(dispatcher));
            m_notifierThread = new Thread(NotifierThreadProc)
            {
                Name = "FusionRendererNotifier",
            };
        }

        public event Action ShutdownRequested;

        /// <summary>
        /// The lock makes each read or swap of the reference consistent between the thread calling
        /// Render and the notifier thread.
        /// </summary>
        private RenderSnapshot CurrentSnapshot
        {
            get
            {
                lock (m_snapshotLock)
                {
                    return m_currentSnapshot;
                }
            }

            set
            {
                lock (m_snapshotLock)
                {
                    m_currentSnapshot = value;
                }
            }
        }

        /// <summary>
        /// Only records the snapshot and sets events, so every call into the external application
        /// happens on the notifier thread. A null snapshot is ignored, so once a snapshot is stored
        /// CurrentSnapshot never goes back to null.
        /// </summary>
        void IFusionRenderer.Render(RenderSnapshot snapshot)
        {
            if (snapshot == null)
            {
                return;
            }

            try
            {
                var oldSnapshot = CurrentSnapshot;
                CurrentSnapshot = snapshot;

                // Position and height events are set only when an earlier snapshot exists, because
                // the first snapshot's position and height reach the application through Enable.
                // For example, a height change from 200 to 240 sets the height event and then the
                // image event.
                if (oldSnapshot != null)
                {
                    if (oldSnapshot.WindowPosition != snapshot.WindowPosition)
                    {
                        m_notifierPositionChangedEvent.Set();
                    }

                    if (oldSnapshot.Height != snapshot.Height)
                    {
                        m_notifierHeightChangedEvent.Set();
                    }
                }

                // Set for every non-null snapshot, so each accepted snapshot leads to an image
                // push, or to the initial Enable for the first one.
                m_notifierImageReadyEvent.Set();
            }
            catch (Exception ex)
            {
                Logging.FSLogError(Logger.FusionRendering, $"Failed to render window: {ex.Message}");
            }
        }

        /// <summary>
        /// The external application calls this through the callback registered in
        /// NotifierThreadProc. The monitor id goes to the settings trigger if ServiceLocator
        /// returns one; otherwise it is dropped.
        /// </summary>
        void IBrailleAndTextViewerFusionNotification.NotifyMonitorChanged(int monitorId)
        {
            var triggerService = ServiceLocator.Get<IFusionSettingsEventTrigger>();
            triggerService?.TriggerMonitorChanged(monitorId);
        }

        public void Start()
        {
            Logging.FSLog(Logger.FusionRendering, "Starting notifier thread...");

            try
            {
                // Thread.Start throws if the thread was already started. That exception is only
                // logged, so a second Start call has no effect.
                m_notifierThread.Start();
            }
            catch (Exception ex)
            {
                Logging.FSLogError(Logger.FusionRendering, $"Failed to start notifier thread: {ex.Message}");
            }
        }

        public void Stop()
        {
            Logging.FSLog(Logger.FusionRendering, "Stopping notifier thread...");

            try
            {
                m_notifierStopEvent.Set();
                // Join throws if the thread was never started, and the catch below logs it. The
                // readiness retry loop sleeps without checking the stop event, so a Stop during
                // that loop can reach this timeout.
                if (!m_notifierThread.Join(NotifierThreadTimeout))
                {
                    Logging.FSLog(Logger.FusionRendering, $"Notifier thread failed to join before timeout of {NotifierThreadTimeout}ms.");
                }
            }
            catch (Exception ex)
            {
                Logging.FSLogError(Logger.FusionRendering, $"Failed to stop notifier thread: {ex.Message}");
            }
        }

        /// <summary>
        /// Virtual so a subclass can replace the thread body, which is why the events are
        /// protected. The steps must stay in this order: connect, wait for readiness, register the
        /// callback, then serve events. The using block disposes the connection, and so disconnects
        /// it, on every exit path.
        /// </summary>
        protected virtual void NotifierThreadProc()
        {
            Logging.FSLogInformation(Logger.FusionRendering, "FusionRendererNotifier thread started.");

            try
            {
                using (var zoomText = new ZoomTextConnection())
                {
                    try
                    {
                        if (!zoomText.Connect())
                        {
                            Logging.FSLogError(Logger.FusionCommunication, "No ZoomText connection. Stopping thread...");
                            RaiseShutdown();
                            return;
                        }

                        var ready = false;
                        for (var i = 0; i < MaxRetryCount; ++i)
                        {
                            // The first attempt polls at once, and each later attempt sleeps
                            // first, so a connection that is ready immediately costs no delay.
                            if (i > 0)
                            {
                                Thread.Sleep(RetryWaitTime);
                                Logging.FSLogWarning(Logger.FusionCommunication, "ZoomText connection not ready. Retrying...");
                            }

                            if (zoomText.IsReady())
                            {
                                Logging.FSLog(Logger.FusionCommunication, "ZoomText connection is ready.");
                                ready = true;
                                break;
                            }
                        }

                        if (!ready)
                        {
                            Logging.FSLogError(Logger.FusionCommunication, "ZoomText connection never became ready. Stopping thread...");
                            RaiseShutdown();
                            return;
                        }

                        // Registers this object so the application can call NotifyMonitorChanged.
                        // A false result ends the thread, just as failures in the steps above do.
                        if (!zoomText.SetNotificationCallback(this))
                        {
                            Logging.FSLogError(Logger.FusionCommunication, "No ZoomText notification. Stopping thread...");
                            RaiseShutdown();
                            return;
                        }

                        var enabled = false;
                        // Order matters because WaitAny returns the lowest index among signaled
                        // handles. A stop request wins over pending work, and for one Render call
                        // the position and height updates go out before the image.
                        var waitHandles = new WaitHandle[]
                        {
                            m_notifierStopEvent,
                            m_notifierPositionChangedEvent,
                            m_notifierHeightChangedEvent,
                            m_notifierImageReadyEvent
                        };

                        while (true)
                        {
                            var index = WaitHandle.WaitAny(waitHandles);
                            if (index == 0)
                            {
                                Logging.FSLog(Logger.FusionRendering, "Stop event received.");
                                break;
                            }
                            else if (index == 1)
                            {
                                // CurrentSnapshot cannot be null here, because this event and the
                                // height event are set only after a snapshot was stored.
                                zoomText.PositionChanged(CurrentSnapshot.WindowPosition);
                            }
                            else if (index == 2)
                            {
                                zoomText.HeightChanged(CurrentSnapshot.Height);
                            }
                            else if (index == 3)
                            {
                                var currentSnapshot = CurrentSnapshot;

                                // The viewer is enabled lazily, on the first image, using that
                                // snapshot's position and height. A failed Enable ends the loop,
                                // and the using block then disconnects.
                                if (!enabled)
                                {
                                    if (!zoomText.Enable(currentSnapshot.WindowPosition, currentSnapshot.Height))
                                    {
                                        Logging.FSLogError(Logger.FusionCommunication, "Failed to enable viewer. Stopping thread...");
                                        RaiseShutdown();
                                        break;
                                    }

                                    enabled = true;
                                }

                                // Sends only the newest bitmap, so images from snapshots that were
                                // replaced before the thread woke are never sent.
                                zoomText.ImageReady(currentSnapshot.BitmapData);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logging.FSLogError(Logger.FusionRendering, $"Event error: {ex.Message}");
                        // Any exception that escapes the loop ends the thread and requests
                        // shutdown. The outer catch covers only failures of the using block
                        // itself, such as creating or disposing the connection, and it does not
                        // request shutdown.
                        RaiseShutdown();
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.FSLogError(Logger.FusionRendering, $"FusionRendererNotifier error: {ex.Message}");
            }

            Logging.FSLogInformation(Logger.FusionRendering, "FusionRendererNotifier thread completed.");
        }

        protected void RaiseShutdown()
        {
            // BeginInvoke queues the call on the dispatcher without waiting, so handlers run on
            // the dispatcher's thread and the notifier thread can finish. Subscribers are read
            // when the queued call runs, not when it is queued.
            m_dispatcher.BeginInvoke(() => ShutdownRequested?.Invoke());
        }
    }
}
