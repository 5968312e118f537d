/*
 * Decides whether a string reads mainly right to left. It walks the string's text elements,
 * classifies the first code point of each with ICU's directionality, and compares the count
 * against half the element count.
 */
using System.Globalization;
using Icu;


namespace BrailleAndTextViewer.Utilities
{
    public class LanguageRecognitionUtility
    {
        /// <summary>
        /// An element counts as special only if it is not right to left. Special elements join the
        /// tally only when more than one right-to-left element was found. Example: 3 RTL letters, 2
        /// spaces and 1 Latin letter give 5 against a threshold of 3, so true. One RTL letter and
        /// one space give 1 against 1, so false. An empty string gives false.
        /// </summary>
        public static bool IsRTLLanguage(string input)
        {
            int rtlCount = 0;
            int specialCharactersCount = 0;

            var inputInfo = new StringInfo(input);

            TextElementEnumerator enumerator = StringInfo.GetTextElementEnumerator(input);

            while (enumerator.MoveNext())
            {
                var textElement = enumerator.GetTextElement();
                Character.UCharDirection charDirection =  Character.CharDirection(char.ConvertToUtf32(textElement, 0));

                if (charDirection == Character.UCharDirection.RIGHT_TO_LEFT || 
                    charDirection == Character.UCharDirection.RIGHT_TO_LEFT_ARABIC)
                {
                    rtlCount++;
                }

                else if(IsSpecialCharacter(textElement))
                    specialCharactersCount++;
            }

            if(rtlCount > 1)
            {
                rtlCount += specialCharactersCount;
            }

            // Integer division: for 5 elements the threshold is 2, so 3 right-to-left elements are
            // enough.
            return (rtlCount > inputInfo.LengthInTextElements / 2);
        }

        // special characters include:
        //space, numbers, puncuation marks, control characters, symbols
        private static bool IsSpecialCharacter(string textElement)
        {
            if (Char.IsDigit(textElement, 0) ||
                Char.IsPunctuation(textElement, 0) ||
                Char.IsSeparator(textElement, 0) ||
                Char.IsSymbol(textElement, 0) ||
                Char.IsWhiteSpace(textElement, 0) ||
                Char.IsControl(textElement, 0))
                return true;
            else
                return false;
        }
    }
}
