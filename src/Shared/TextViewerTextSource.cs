/*
 * Where the text that the text viewer shows came from.
 */
namespace BrailleAndTextViewer.Shared
{
    public enum TextViewerTextSource
    {
        Unknown,
        Control,
        Cursor,
        Mouse
    }
}
