/*
 * Stand-in for the host interop types: what the screen magnifier offers the viewer that hands it
 * bitmaps of its content.
 */
namespace FusionInterface
{
    public interface IFusionNotifyBrailleAndTextViewer2
    {
        void OnBrailleAndTextViewerRequestStatus(ref BTViewerFusionStatus status);

        void SetNotificationFromFusionCallback(IBrailleAndTextViewerFusionNotification callback);

        void OnBrailleAndTextViewerEnabled(BTViewerWindowPosition windowPosition, int height);

        void OnBrailleAndTextViewerDisabled();

        void OnBrailleAndTextViewerImageReady(byte[] bitmapData);

        void OnBrailleAndTextViewerHeightChanged(int height);

        void OnBrailleAndTextViewerPositionChanged(BTViewerWindowPosition windowPosition);
    }
}
