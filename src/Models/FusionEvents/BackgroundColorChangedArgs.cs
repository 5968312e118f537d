/*
 * Carries the new background color to subscribers.
 */
using System.Windows.Media;

namespace BrailleAndTextViewer.Models.FusionEvents
{
    internal class BackgroundColorChangedArgs
    {
        public Color Color { get; set; }

        public BackgroundColorChangedArgs(Color color)
        {
            Color = color;
        }
    }
}
