/*
 * Runs dispatched work at once on the calling thread, standing in for UIDispatcher, which needs a
 * running WPF application.
 */
using BrailleAndTextViewer.Services;

namespace BrailleAndTextViewer.Tests
{
    internal class ImmediateDispatcher : IDispatchService
    {
        public void BeginInvoke(Action work)
        {
            work();
        }
    }
}
