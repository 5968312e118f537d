/*
 * Stand-in for the host interop types: where the spoken text came from.
 */
namespace FusionInterface
{
    public enum BTViewerTextSource
    {
        BTVTS_Control = 0,
        BTVTS_Cursor = 1,
        BTVTS_Mouse = 2
    }
}
