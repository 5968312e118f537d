/*
 * Queues work to run on the thread that owns the views.
 */
namespace BrailleAndTextViewer.Services
{
    public interface IDispatchService
    {
        void BeginInvoke(Action work);
    }
}
