/*
 * Stand-in for the screen reader, which cannot be had here. It keeps the callback that the viewer
 * registers, answers whether it is still running, and exposes its running instance, so that a
 * caller can play the screen reader's part through the kept callback and make it stop running.
 */
namespace FusionInterface
{
    public class ScreenReaderApplicationClass
    {
        private volatile bool m_running = true;

        public ScreenReaderApplicationClass()
        {
            Running = this;
        }

        /// <summary>The instance that the viewer connected to last.</summary>
        public static ScreenReaderApplicationClass Running { get; private set; }

        /// <summary>The viewer's callback, or null while none is registered.</summary>
        public IBrailleAndTextViewerNotification2 Notification { get; private set; }

        public bool IsRunning => m_running;

        public void SetBrailleAndTextViewerNotification(IBrailleAndTextViewerNotification2 notification)
        {
            Notification = notification;
        }

        /// <summary>Stops running, as the screen reader does when it is closed.</summary>
        public void Exit()
        {
            m_running = false;
        }
    }
}
