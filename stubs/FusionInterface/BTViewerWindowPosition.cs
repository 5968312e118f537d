/*
 * Stand-in for the host interop types: the screen edge at which the screen magnifier shows the
 * viewer's bitmap.
 */
namespace FusionInterface
{
    public enum BTViewerWindowPosition
    {
        BTVWP_Top = 0,
        BTVWP_Bottom = 1
    }
}
