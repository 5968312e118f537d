/*
 * How a text viewer message becomes the text and highlighted word that the text viewer shows.
 */
using BrailleAndTextViewer.Models;
using BrailleAndTextViewer.Shared;
using BrailleAndTextViewer.ViewModels;

namespace BrailleAndTextViewer.Tests
{
    public class TextViewerProcessorTests
    {
        /// <summary>
        /// Word start and end are left at 0, so any highlighting has to come from CurrentPosition
        /// and the text alone.
        /// </summary>
        private static FusionTextViewerMessage Message(string text, int currentPosition)
        {
            return new FusionTextViewerMessage { Text = text, CurrentPosition = currentPosition, TextSource = TextViewerTextSource.Control };
        }

        [Fact]
        public void CurrentWordIsHighlightedAndTrailingControlCharactersDropped()
        {
            // Position 7 falls inside "big", which spans offsets 6 to 9, so that word is selected;
            // the trailing CR, LF and no-break space are all removed.
            var result = new TextViewerProcessor().ProcessText(Message("Hello big world\r\n\u00A0", 7));

            Assert.Equal("Hello big world", result.FullText);
            Assert.Equal("big", result.FullText.Substring(result.SelectedWordStartIndex, result.SelectedWordEndIndex - result.SelectedWordStartIndex));
            Assert.Equal(TextViewerTextSource.Control, result.TextSource);
            Assert.False(result.RightToLeftLanguage);
        }

        [Fact]
        public void RightToLeftTextIsDetected()
        {
            // Hebrew letters make RightToLeftLanguage true.
            var result = new TextViewerProcessor().ProcessText(Message("שלום עולם", 0));

            Assert.True(result.RightToLeftLanguage);
        }
    }
}
