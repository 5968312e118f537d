/*
 * Carries whether the braille viewer is now shown to subscribers.
 */
namespace BrailleAndTextViewer.Models.FusionEvents
{
    internal class BrailleViewerEnabledChangedArgs
    {
        public bool Enabled { get; set; }

        public BrailleViewerEnabledChangedArgs(bool enabled)
        {
            Enabled = enabled;
        }
    }
}
