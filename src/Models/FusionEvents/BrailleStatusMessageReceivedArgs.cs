/*
 * Carries a braille status message from the screen reader to subscribers.
 */
namespace BrailleAndTextViewer.Models.FusionEvents
{
    internal class BrailleStatusMessageReceivedArgs
    {
        public FusionBrailleStatusMessage Message { get; set; }

        public BrailleStatusMessageReceivedArgs(FusionBrailleStatusMessage message)
        {
            Message = message;
        }
    }
}
