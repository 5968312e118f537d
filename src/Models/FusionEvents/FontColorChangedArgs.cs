/*
 * Carries the new text color to subscribers.
 */
using System.Windows.Media;

namespace BrailleAndTextViewer.Models.FusionEvents
{
    internal class FontColorChangedArgs
    {
        public Color Color { get; set; }

        public FontColorChangedArgs(Color color)
        {
            Color = color;
        }
    }
}
