/*
 * Stand-in for the host interop types: the viewer's settings as the screen reader hands them over
 * at once. Colors are 0xRRGGBB; flags are 0 or 1; window position 0 is top and 1 bottom; tracking
 * style 0 is auto advance and 1 center.
 */
using System.Runtime.InteropServices;

namespace FusionInterface
{
    [StructLayout(LayoutKind.Sequential)]
    public struct BTViewerPrimitiveSettings
    {
        public int m_enableBrailleViewer;
        public int m_enableBrailleDotsView;
        public int m_enableBrailleTextView;
        public int m_enableBrailleStatusCells;
        public int m_brailleCellCount;
        public int m_enableTextViewer;
        public int m_trackingStyle;
        public int m_windowPosition;
        public int m_monitor;
        public int m_textSize;
        public uint m_textColor;
        public uint m_textBackgroundColor;
        public uint m_textHighlightColor;
        public uint m_highlightedTextColor;
    }
}
