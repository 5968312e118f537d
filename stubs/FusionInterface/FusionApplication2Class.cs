/*
 * Stand-in for the screen magnifier, which cannot be had here. It is always ready, keeps the
 * callback it is given and what the viewer last told it, and exposes its running instance, so that
 * a caller can read what it was told and play the magnifier's part through the kept callback.
 */
namespace FusionInterface
{
    public class FusionApplication2Class : IFusionNotifyBrailleAndTextViewer2
    {
        public FusionApplication2Class()
        {
            Running = this;
        }

        /// <summary>The instance that the viewer connected to last.</summary>
        public static FusionApplication2Class Running { get; private set; }

        public IBrailleAndTextViewerFusionNotification Callback { get; private set; }

        public bool Enabled { get; private set; }

        public BTViewerWindowPosition WindowPosition { get; private set; }

        public int Height { get; private set; }

        public byte[] BitmapData { get; private set; }

        public void OnBrailleAndTextViewerRequestStatus(ref BTViewerFusionStatus status)
        {
            status = BTViewerFusionStatus.BTVFS_Ready;
        }

        public void SetNotificationFromFusionCallback(IBrailleAndTextViewerFusionNotification callback)
        {
            Callback = callback;
        }

        public void OnBrailleAndTextViewerEnabled(BTViewerWindowPosition windowPosition, int height)
        {
            WindowPosition = windowPosition;
            Height = height;
            Enabled = true;
        }

        public void OnBrailleAndTextViewerDisabled()
        {
            Enabled = false;
        }

        public void OnBrailleAndTextViewerImageReady(byte[] bitmapData)
        {
            BitmapData = bitmapData;
        }

        public void OnBrailleAndTextViewerHeightChanged(int height)
        {
            Height = height;
        }

        public void OnBrailleAndTextViewerPositionChanged(BTViewerWindowPosition windowPosition)
        {
            WindowPosition = windowPosition;
        }
    }
}
