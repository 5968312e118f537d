/*
 * How the viewer shows itself: as a strip docked on a monitor, or off screen, handing bitmaps of
 * its content to the screen magnifier.
 */
namespace BrailleAndTextViewer.Shared
{
    public enum DisplayMode
    {
        Normal = 0,
        Hidden = 1
    }
}
