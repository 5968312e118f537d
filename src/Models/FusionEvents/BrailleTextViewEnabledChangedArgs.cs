/*
 * Carries whether the braille line's print is now shown to subscribers.
 */
namespace BrailleAndTextViewer.Models.FusionEvents
{
    internal class BrailleTextViewEnabledChangedArgs
    {
        public bool Enabled { get; set; }

        public BrailleTextViewEnabledChangedArgs(bool enabled)
        {
            Enabled = enabled;
        }
    }
}
