/*
 * Stand-in for the host interop types: whether the screen magnifier is ready to take bitmaps.
 */
namespace FusionInterface
{
    public enum BTViewerFusionStatus
    {
        BTVFS_NotReady = 0,
        BTVFS_Ready = 1
    }
}
