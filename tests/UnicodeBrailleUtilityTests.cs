/*
 * How dot patterns become braille cells, and how trailing blank cells are collapsed for display.
 */
using BrailleAndTextViewer.Utilities;

namespace BrailleAndTextViewer.Tests
{
    public class UnicodeBrailleUtilityTests
    {
        [Fact]
        public void DotPatternsBecomeUnicodeBrailleCells()
        {
            // Each byte is added to U+2800, the blank cell of the Unicode braille block: 0x01
            // gives U+2801, 0xFF gives U+28FF and 0x00 gives U+2800.
            Assert.Equal("\u2801\u28FF\u2800", UnicodeBrailleUtility.StringFromDotPatterns(new List<byte> { 0x01, 0xFF, 0x00 }));
        }

        [Fact]
        public void TrailingBlankCellsCollapseToOneButNotBelowTheMinimumLength()
        {
            // Three trailing blanks collapse to one, leaving three cells, which is still at least
            // the minimum of 2.
            Assert.Equal("\u2801\u2802\u2800", UnicodeBrailleUtility.CollapseTrailingWhitespace("\u2801\u2802\u2800\u2800\u2800", 2));
            // With a minimum of 4, the four-cell string is returned unchanged.
            Assert.Equal("\u2801\u2800\u2800\u2800", UnicodeBrailleUtility.CollapseTrailingWhitespace("\u2801\u2800\u2800\u2800", 4));
        }
    }
}
