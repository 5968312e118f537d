/*
 * Turns Fusion dot-pattern bytes into characters from the Unicode braille block by adding each
 * byte to the block's start. It also trims runs of trailing blank cells for display.
 */
using System.Text;
using FSLogging;

namespace BrailleAndTextViewer.Utilities
{
    // Utility class for handling Braille in Unicode. Also handles conversion from Fusion dot patterns.
    //
    // https://www.unicode.org/charts/PDF/U2800.pdf
    // https://docs.microsoft.com/en-us/dotnet/api/system.text.unicodeencoding.convertfromutf32
    // https://stackoverflow.com/questions/10990373/convert-a-utf-32-character-to-utf-16-in-c-sharp
    internal class UnicodeBrailleUtility
    {
        private const char DefaultCharacter = ' ';

        // Start of the Unicode Braille space.
        private const int UnicodeBrailleBaseValue = 0x2800;

        // The blank braille character can sometimes be invisible in Windows terminal due to font issues.
        public static char BlankCharacter = '\u2800';

        // When Fusion gets long strings of braille its some sort of buffer, but somewhere it seems to add a space after the end 
        // of the actual message. Eg: cell 1, cell 2, cell 3, blank, blank.
        // This removes whitespace to the minimum length indicated. Don't call unless all valid following indicies due to minimum length parameter
        public static string CollapseTrailingWhitespace(string input, int minimumLength) 
        {
            // Drops one trailing blank at a time while the last two characters are both blank and
            // the length stays above minimumLength and 2. Example: "abc" plus two blanks with
            // minimum 3 becomes "abc" plus one blank, because one trailing blank always remains.
            int newSize = input.Length;
            while (newSize > minimumLength && newSize > 2 && input[newSize - 1] == BlankCharacter && input[newSize - 2] == BlankCharacter)
            {
                newSize--;
            }

            return input.Substring(0, newSize);
        }

        /// <summary>
        /// A byte's eight bits are the dots, so the result lies between U+2800 and U+28FF. On a
        /// conversion problem the result stays a plain space and the problem is logged.
        /// </summary>
        public static char CharFromDotPattern(byte dotPattern)
        {
            char result = DefaultCharacter;
            try
            {
                // The byte never reaches bit 8 and up, so the OR equals adding it to 0x2800.
                // Pattern 0x01 gives 0x2801.
                int unicodePatternValue = dotPattern | UnicodeBrailleBaseValue;

                UnicodeEncoding unicodeCodec = new();
                // The int's bytes are decoded as UTF-16. Its low two bytes make the braille
                // character, and the zero high bytes decode to a trailing '\0' that is ignored.
                char[] chars = unicodeCodec.GetChars(BitConverter.GetBytes(unicodePatternValue));

                if (chars.Length == 0 || chars[0] == '\0')
                {
                    Logging.FSLogWarning(Logger.General, "Failed to convert dot pattern to Unicode character.");
                }
                else
                    result = chars[0];
            }
            catch (Exception ex)
            {
                Logging.FSLogError(Logger.General, $"Error while parsing dot pattern: {ex.Message}");
            }
            return result;
        }

        /// <summary>
        /// Produces one character per byte, in order. An empty list gives an empty string.
        /// </summary>
        public static string StringFromDotPatterns(List<byte> dotPatterns)
        {
            StringBuilder stringBuilder = new();

            for (int i = 0; i < dotPatterns.Count; i++)
            {
                char c = CharFromDotPattern(dotPatterns[i]);
                stringBuilder.Append(c);
            }

            return stringBuilder.ToString();
        }
    }
}
