/*
 * Carries the text viewer's new tracking style to subscribers.
 */
using BrailleAndTextViewer.Shared;

namespace BrailleAndTextViewer.Models.FusionEvents
{
    internal class TextViewerTrackingStyleChangedArgs
    {
        public TextViewerTrackingStyle TrackingStyle { get; set; }

        public TextViewerTrackingStyleChangedArgs(TextViewerTrackingStyle trackingStyle)
        {
            TrackingStyle = trackingStyle;
        }
    }
}
