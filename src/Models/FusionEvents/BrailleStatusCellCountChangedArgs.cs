/*
 * Carries the new number of braille status cells to subscribers.
 */
namespace BrailleAndTextViewer.Models.FusionEvents
{
    internal class BrailleStatusCellCountChangedArgs
    {
        public int StatusCellCount { get; set; }

        public BrailleStatusCellCountChangedArgs(int statusCellCount)
        {
            StatusCellCount = statusCellCount;
        }
    }
}
