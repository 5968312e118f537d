/*
 * Carries the monitor edge the viewer is to dock at to subscribers.
 */
using BrailleAndTextViewer.Shared;

namespace BrailleAndTextViewer.Models.FusionEvents
{
    internal class WindowPositionChangedArgs
    {
        public WindowPosition WindowPosition { get; set; }

        public WindowPositionChangedArgs(WindowPosition windowPosition)
        {
            WindowPosition = windowPosition;
        }
    }
}
