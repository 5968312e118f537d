/*
 * Separates size invalidation from content invalidation, so callers can request either one alone.
 */
namespace BrailleAndTextViewer.ViewModels
{
    interface INotifyViewers
    {
        void InvalidateSize();
        void InvalidateContent();
    }
}
