/*
 * Carries whether the braille line is now shown on two lines to subscribers.
 */
namespace BrailleAndTextViewer.Models.FusionEvents
{
    internal class BrailleMultilineModeEnabledChangedArgs
    {
        public bool Enabled { get; set; }

        public BrailleMultilineModeEnabledChangedArgs(bool enabled)
        {
            Enabled = enabled;
        }
    }
}
