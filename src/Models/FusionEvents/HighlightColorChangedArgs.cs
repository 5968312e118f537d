/*
 * Carries the new highlight color to subscribers.
 */
using System.Windows.Media;

namespace BrailleAndTextViewer.Models.FusionEvents
{
    internal class HighlightColorChangedArgs
    {
        public Color Color { get; set; }

        public HighlightColorChangedArgs(Color color)
        {
            Color = color;
        }
    }
}
