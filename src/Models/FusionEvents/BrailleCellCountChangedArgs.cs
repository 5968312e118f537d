/*
 * Carries the new number of braille cells to subscribers.
 */
namespace BrailleAndTextViewer.Models.FusionEvents
{
    internal class BrailleCellCountChangedArgs
    {
        public int CellCount { get; set; }

        public BrailleCellCountChangedArgs(int cellCount)
        {
            CellCount = cellCount;
        }
    }
}
