/*
 * Stand-in for the host interop types: the callback through which the screen magnifier tells the
 * viewer that its monitor changed.
 */
namespace FusionInterface
{
    public interface IBrailleAndTextViewerFusionNotification
    {
        void NotifyMonitorChanged(int monitorId);
    }
}
