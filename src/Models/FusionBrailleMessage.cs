using System.Collections.Generic;

namespace BrailleAndTextViewer.Models
{
    /// <summary>
    /// Message sent from the viewer to the service when loading braille
    /// cell data to rendering.
    /// </summary>
    internal class FusionBrailleMessage
    {
        public List<int> BrailleCursorOffsets { get; set; }
        public List<List<byte>> DotPatterns { get; set; }
        public List<string> Text { get; set; }
        public List<int> TextCursorOffsets { get; set; }
    }
}
