/*
 * Carries whether the braille dots line is now shown to subscribers.
 */
namespace BrailleAndTextViewer.Models.FusionEvents
{
    internal class BrailleDotsViewEnabledChangedArgs
    {
        public bool Enabled { get; set; }

        public BrailleDotsViewEnabledChangedArgs(bool enabled)
        {
            Enabled = enabled;
        }
    }
}
