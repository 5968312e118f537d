/*
 * How the text viewer keeps the current word in view: advancing a line at a time, or centered.
 */
namespace BrailleAndTextViewer.Shared
{
    public enum TextViewerTrackingStyle
    {
        Unknown,
        AutoAdvance,
        Center
    }
}
