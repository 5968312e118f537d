/*
 * Carries the index of the monitor the viewer is to show on to subscribers.
 */
namespace BrailleAndTextViewer.Models.FusionEvents
{
    internal class MonitorChangedArgs
    {
        public int MonitorId { get; set; }

        public MonitorChangedArgs(int monitorId)
        {
            MonitorId = monitorId;
        }
    }
}
