/*
 * Carries whether the text viewer is now shown to subscribers.
 */
namespace BrailleAndTextViewer.Models.FusionEvents
{
    internal class TextViewerEnabledChangedArgs
    {
        public bool Enabled { get; set; }

        public TextViewerEnabledChangedArgs(bool enabled)
        {
            Enabled = enabled;
        }
    }
}
