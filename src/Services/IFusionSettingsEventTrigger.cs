/*
 * Lets a part other than the screen reader's callback raise a settings change, as the renderer
 * does when the screen magnifier moves to another monitor.
 */
namespace BrailleAndTextViewer.Services
{
    internal interface IFusionSettingsEventTrigger
    {
        void TriggerMonitorChanged(int monitor);
    }
}
