/*
 * Stand-in for the host interop types: the callback through which the screen reader hands the
 * viewer its braille line, its status cells and the text it speaks.
 */
namespace FusionInterface
{
    public interface IBrailleAndTextViewerNotification
    {
        void OnBrailleMessage(string text, int[] textCursorOffsets, byte[] dotPatterns, int[] brailleCursorOffsets);

        void OnBrailleStatusMessage(string text, byte[] dotPatterns);

        void OnTextViewerMessage(string text, int currentWordStart, int currentWordEnd, int currentPosition, BTViewerTextSource textSource, int sayAll);

        void OnPanTextViewer(BTViewerPanDirection panDirection);
    }
}
