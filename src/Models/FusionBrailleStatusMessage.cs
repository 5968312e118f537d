using System.Collections.Generic;

namespace BrailleAndTextViewer.Models
{
    /// <summary>
    /// Message sent from the viewer to the service when loading braille
    /// status cell data to rendering.
    /// </summary>
    internal class FusionBrailleStatusMessage
    {
        public List<byte> DotPatterns { get; set; }
        public string Text { get; set; }
    }
}
