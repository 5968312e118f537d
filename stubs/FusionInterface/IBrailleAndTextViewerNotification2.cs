/*
 * Stand-in for the host interop types: the callback through which the screen reader hands the
 * viewer its settings, one at a time or all at once, and tells it to exit.
 */
namespace FusionInterface
{
    public interface IBrailleAndTextViewerNotification2 : IBrailleAndTextViewerNotification
    {
        void OnSettingsChanged(ref BTViewerPrimitiveSettings primitiveSettings, string textFontName);

        void OnSettingsChanged(ref BTViewerPrimitiveSettings primitiveSettings, string textFontName, int multilineModeEnabled);

        void OnWindowPositionChanged(int windowPosition);

        void OnMonitorChanged(int monitorId);

        void OnTextSizeChanged(int size);

        void OnTextFontChanged(string fontName);

        void OnTextColorChanged(uint color);

        void OnTextBackgroundColorChanged(uint color);

        void OnTextHighlightColorChanged(uint color);

        void OnHighlightedTextColorChanged(uint color);

        void OnBrailleDotsViewEnabledChanged(int enable);

        void OnBrailleTextViewEnabledChanged(int enable);

        void OnBrailleStatusCellsEnabledChanged(int enable);

        void OnBrailleMultilineModeEnabledChanged(int enable);

        void OnBrailleCellCountChanged(int cellCount);

        void OnTextViewerEnabledChanged(int enable);

        void OnTextViewerTrackingStyleChanged(int trackingStyle);

        void OnBrailleViewerEnabledChanged(int enable);

        void OnExitMessage();
    }
}
