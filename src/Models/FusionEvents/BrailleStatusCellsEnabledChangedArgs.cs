/*
 * Carries whether the braille status cells are now shown to subscribers.
 */
namespace BrailleAndTextViewer.Models.FusionEvents
{
    internal class BrailleStatusCellsEnabledChangedArgs
    {
        public bool Enabled { get; set; }

        public BrailleStatusCellsEnabledChangedArgs(bool enabled)
        {
            Enabled = enabled;
        }
    }
}
