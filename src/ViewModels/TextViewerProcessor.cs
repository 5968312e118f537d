/*
 * Turns each text-viewer message into a TextViewerText. Trailing control and space characters are
 * stripped, and the text is re-split into ICU word boundaries only when it differs from the
 * previous message. The cursor position is then mapped to one word, whose range is expressed in
 * the space-collapsed output. The raw text, its normalized copy, the previous text source and the
 * word list persist between calls, so each result depends on the messages before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using BrailleAndTextViewer.Models;
using BrailleAndTextViewer.Shared;
using BrailleAndTextViewer.Utilities;

namespace BrailleAndTextViewer.ViewModels
{
    internal class TextViewerProcessor
    {
        private string m_rawText = string.Empty;
        private string m_parsedText = string.Empty;
        private TextViewerTextSource m_textSource;
        /// <summary>
        /// Space-like characters that, together with control characters, are trimmed from the end
        /// of incoming text and normalized to plain spaces.
        /// </summary>
        private HashSet<char> spaceCharSet = new HashSet<char>
        {
            ' ',      // U+0020
            '\u00A0', // U+00A0
            '\u1680', // U+1680
            '\u180E', // U+180E
            '\u2000', // U+2000
            '\u2001', // U+2001
            '\u2002', // U+2002
            '\u2003', // U+2003
            '\u2004', // U+2004
            '\u2005', // U+2005
            '\u2006', // U+2006
            '\u2007', // U+2007
            '\u2008', // U+2008
            '\u2009', // U+2009
            '\u200A', // U+200A
            '\u200B', // U+200B
            '\u202F', // U+202F
            '\u205F', // U+205F
            '\u3000'  // U+3000
        };

        /// <summary>
        /// Collapses runs of two or more ASCII spaces to one; Spaces finds whitespace runs inside a
        /// highlighted word.
        /// </summary>
        private static Regex MultipleSpacesRegex = new Regex(@"[ ]{2,}", RegexOptions.None);
        private static Regex Spaces = new Regex(@"\s+");

        private Icu.BreakIterator m_wordIterator = Icu.BreakIterator.CreateWordInstance(new Icu.Locale());
        private List<Icu.Boundary> m_wordBoundaries = new List<Icu.Boundary>();

        public TextViewerText ProcessText(FusionTextViewerMessage message)
        {
            TextViewerText result = new TextViewerText();
            result.TextSource = message.TextSource;
            string text = message.Text;

            // Trims from the end one character at a time, so Hello followed by a line break and a
            // space becomes Hello; all-whitespace text becomes empty.
            while (text.Length > 0)
            {
                char value = text[text.Length - 1];
                if (IsControlOrSpaceCharacter(value))
                {
                    text = text.Remove(text.Length - 1);
                    continue;
                }

                break;
            }

            // Ordinal comparison with the stored raw text; unchanged text keeps the previous parse
            // and word list.
            bool isNewText = string.CompareOrdinal(m_rawText, text) != 0;
            bool isNewStringFromTyping = false;

            if (isNewText)
            {
                // m_textSource still holds the previous message's source here, because
                // ProcessNewText replaces it afterwards. The change counts as typing when the
                // shorter text is a prefix of the longer, as in cat then cats, or cats then cat.
                if(message.TextSource == TextViewerTextSource.Cursor && 
                    m_textSource == TextViewerTextSource.Cursor && 
                    !message.IsSayAll)
                {
                    //track typing on deletion to prevent highlighting
                    int commonTextLength = Math.Min(m_rawText.Length, text.Length);
                    if(string.CompareOrdinal(m_rawText.Substring(0, commonTextLength), text.Substring(0, commonTextLength)) == 0)
                    {
                        isNewStringFromTyping = true;
                    }
                }

                ProcessNewText(text, message);
            }

            int highlightWordIndex = -1;

            ProcessHighlight(message.CurrentPosition, text, isNewStringFromTyping, out highlightWordIndex);

            result.FullText = MultipleSpacesRegex.Replace(m_parsedText, " ");

            if(highlightWordIndex < 0)
            {
                result.SelectedWordStartIndex = -1;
                result.SelectedWordEndIndex = -1;
            }
            else
            {
                // Positions are re-measured in the collapsed text. With parsed text Hi, three
                // spaces, there, and the word spanning 5 to 10, the prefix collapses to Hi plus
                // one space, length 3. The selection is then 3 to 8, which is there in Hi there.
                int textLength = m_wordBoundaries[highlightWordIndex].End - m_wordBoundaries[highlightWordIndex].Start;

                string word = MultipleSpacesRegex.Replace(m_parsedText.Substring(m_wordBoundaries[highlightWordIndex].Start, textLength), " ");

                MatchCollection wordSpaces = Spaces.Matches(word);

                string firstSpace = string.Empty;
                string secondSpace = string.Empty;

                // With two or more whitespace runs in the word, the first counts as leading and
                // the second as trailing; a lone run counts as trailing; both are left out of the
                // highlighted segment.
                if(wordSpaces.Count > 1)
                {
                    firstSpace = wordSpaces[0].Value;
                    secondSpace = wordSpaces[1].Value;
                }
                else if (wordSpaces.Count == 1)
                {
                    secondSpace = wordSpaces[0].Value;
                }

                int adjustedLength = word.Length - firstSpace.Length - secondSpace.Length;

                string highlightedSegment = word.Substring(firstSpace.Length, adjustedLength);

                int index = m_wordBoundaries[highlightWordIndex].Start;
                string parsedString = MultipleSpacesRegex.Replace(m_parsedText.Substring(0, index) + firstSpace, " ");

                result.SelectedWordStartIndex = parsedString.Length;
                result.SelectedWordEndIndex = parsedString.Length + highlightedSegment.Length;
            }

            result.RightToLeftLanguage = LanguageRecognitionUtility.IsRTLLanguage(result.FullText);
            return result;
        }

        private bool IsControlOrSpaceCharacter(char character)
        {
            return char.IsControl(character) || spaceCharSet.Contains(character);
        }

        private void ProcessNewText(string newText, FusionTextViewerMessage message)
        {
            m_rawText = newText;
            m_parsedText = newText;
            m_textSource = message.TextSource;

            ParseWords();
        }

        private void ParseWords()
        {
            m_wordBoundaries.Clear();

            StringBuilder parsedText = new StringBuilder(m_parsedText);
            // Each control or space character becomes one plain space, so the parsed text keeps
            // the raw text's length and an index into one is valid in the other.
            for (int index = 0; index < parsedText.Length; index++)
            {
                if (IsControlOrSpaceCharacter(parsedText[index]))
                {
                    parsedText[index] = ' ';
                }
            }

            m_parsedText = parsedText.ToString();

            IEnumerable<Icu.Boundary> boundaries = Icu.BreakIterator.GetBoundaries(Icu.BreakIterator.UBreakIteratorType.WORD, new Icu.Locale(), m_parsedText);
            foreach (Icu.Boundary boundary in boundaries)
            {
                m_wordBoundaries.Add(boundary);
            }
        }

        private void ProcessHighlight(int currentPosition, string text, bool isNewStringFromTyping, out int highlightWordIndex)
        {
            int wordBoundary = 0;
            highlightWordIndex = -1;
            // The iterator scans the trimmed text, whose indices line up with the word list
            // because normalization keeps the length.
            m_wordIterator.SetText(text);

            if (m_wordBoundaries.Count == 0)
            {
                return;
            }

            // A cursor that is not on a boundary falls back to the preceding one, so position 3 in
            // Hello world becomes 0.
            if (m_wordIterator.IsBoundary(currentPosition))
            {
                wordBoundary = currentPosition;
            }
            else
            {
                m_wordIterator.MovePreceding(currentPosition);
                wordBoundary = m_wordIterator.Current;
            }

            // Picks the first word that starts or ends at that boundary, or the word before a gap
            // the boundary sits in. With words at 0 to 5 and 6 to 11, boundary 5 matches the first
            // word's end and highlights it.
            for (int index = 0; index < m_wordBoundaries.Count; index++)
            {
                if (wordBoundary == m_wordBoundaries[index].Start || wordBoundary == m_wordBoundaries[index].End)
                {
                    highlightWordIndex = index;
                    break;
                }
                else if (index > 0 && wordBoundary < m_wordBoundaries[index].Start && wordBoundary > m_wordBoundaries[index - 1].End)
                {
                    highlightWordIndex = index - 1;
                    break;
                }
            }

            // A cursor more than one past the last word's end, such as 13 when it ends at 11, or
            // detected typing, selects the last word.
            if (currentPosition > m_wordBoundaries[m_wordBoundaries.Count - 1].End + 1 || isNewStringFromTyping)
            {
                highlightWordIndex = m_wordBoundaries.Count - 1;
            }
        }
    }
}
