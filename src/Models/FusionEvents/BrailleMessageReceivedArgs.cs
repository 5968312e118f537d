/*
 * Carries a braille message from the screen reader to subscribers.
 */
namespace BrailleAndTextViewer.Models.FusionEvents
{
    internal class BrailleMessageReceivedArgs
    {
        public FusionBrailleMessage Message { get; set; }

        public BrailleMessageReceivedArgs(FusionBrailleMessage message)
        {
            Message = message;
        }
    }
}
