/*
 * Carries the new text size in points to subscribers.
 */
namespace BrailleAndTextViewer.Models.FusionEvents
{
    internal class FontSizeChangedArgs
    {
        public int SizeInPoints { get; set; }

        public FontSizeChangedArgs(int sizeInPoints)
        {
            SizeInPoints = sizeInPoints;
        }
    }
}
