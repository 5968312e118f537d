/*
 * The monitor edge at which the viewer is docked.
 */
namespace BrailleAndTextViewer.Shared
{
    public enum WindowPosition
    {
        Unknown,
        Top,
        Bottom
    }
}
