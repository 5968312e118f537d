/*
 * Carries the pan direction from a text-viewer pan message to subscribers.
 */
namespace BrailleAndTextViewer.Shared
{
    internal class TextViewerPanMessageReceivedArgs
    {
        public TextViewerPanDirection PanDirection { get; set; }

        public TextViewerPanMessageReceivedArgs(TextViewerPanDirection direction)
        {
            PanDirection = direction;
        }
    }
}
