/*
 * The way the text viewer is asked to pan.
 */
namespace BrailleAndTextViewer.Shared
{
    public enum TextViewerPanDirection
    {
        Unknown,
        Left,
        Right
    }
}
