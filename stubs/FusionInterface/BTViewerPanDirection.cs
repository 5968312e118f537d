/*
 * Stand-in for the host interop types: the way the screen reader asks the text viewer to pan.
 */
namespace FusionInterface
{
    public enum BTViewerPanDirection
    {
        BTVPD_Left = 0,
        BTVPD_Right = 1
    }
}
