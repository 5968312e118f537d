/*
 * Carries a text viewer message from the screen reader to subscribers.
 */
namespace BrailleAndTextViewer.Models.FusionEvents
{
    internal class TextViewerMessageReceivedArgs
    {
        public FusionTextViewerMessage Message { get; set; }

        public TextViewerMessageReceivedArgs(FusionTextViewerMessage message)
        {
            Message = message;
        }
    }
}
