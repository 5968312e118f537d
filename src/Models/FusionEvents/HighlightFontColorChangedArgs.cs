/*
 * Carries the new color of highlighted text to subscribers.
 */
using System.Windows.Media;

namespace BrailleAndTextViewer.Models.FusionEvents
{
    internal class HighlightFontColorChangedArgs
    {
        public Color Color { get; set; }

        public HighlightFontColorChangedArgs(Color color)
        {
            Color = color;
        }
    }
}
