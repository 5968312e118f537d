/*
 * Holds encoded bitmap bytes together with a height and the window's docking position.
 */
namespace BrailleAndTextViewer.Shared
{
    public class RenderSnapshot
    {
        public byte[] BitmapData { get; set; }
        public int Height { get; set; }
        public WindowPosition WindowPosition { get; set; }
    }
}
