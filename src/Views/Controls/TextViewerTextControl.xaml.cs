/*
 * Shows one width-limited segment of a text string in three runs (text before, at and after a
 * selected word) plus two padding columns, and lets the user pan to neighbouring segments. Setting
 * DataSource or TrackingStyle lays the text out again: Center mode sizes the padding so the
 * selected word sits mid-width, while every other style fills the segment from its start with no
 * padding. Each layout rebuilds m_lines, a linked list of LineInfo segments holding inclusive
 * indices into the stored full text, and points m_displayedLine at the segment being shown. Pan
 * walks that list and, at either end, builds further segments on demand from regex word matches.
 * After each change the AdditionalTextOnLeft and AdditionalTextOnRight flags tell whether text
 * lies beyond the shown segment, with the sides swapped for right-to-left languages.
 */
using FSLogging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using BrailleAndTextViewer.Extensions;
using BrailleAndTextViewer.Utilities;
using BrailleAndTextViewer.ViewModels;
using BrailleAndTextViewer.Shared;
using Icu;

namespace BrailleAndTextViewer.Views.Controls
{
    /// <summary>
    /// Interaction logic for TextViewerTextControl.xaml
    /// </summary>
    public partial class TextViewerTextControl : UserControl
    {
        /// <summary>
        /// Each match is a run of non-whitespace with the whitespace around it. The trailing \s* is
        /// greedy, so only the first match can take leading whitespace, and for text that is not
        /// all whitespace the matches laid end to end rebuild the whole string. Example: "ab  cd e"
        /// yields "ab  ", "cd ", "e". The panning helpers rely on this to turn summed match lengths
        /// into full-text indices.
        /// </summary>
        private const string WordAndSpacesRegexString = @"\s*\S+\s*";

        /// <summary>
        /// Shared by every instance and used only by the panning helpers; the initial layouts split
        /// text with the ICU word iterator instead.
        /// </summary>
        private static Regex WordAndSpacesRegex = new Regex(WordAndSpacesRegexString);

        /// <summary>
        /// One displayable segment of the full text: its characters, the inclusive range they
        /// occupy in the full text, and the widths the two padding columns take when it is shown.
        /// </summary>
        private class LineInfo
        {
            /// <summary>
            /// Pan creates an empty instance this way, and the panning helpers then fill it.
            /// </summary>
            public LineInfo()
            {
            }

            /// <summary>
            /// Leaves both padding widths at zero, as auto-advance lines do.
            /// </summary>
            public LineInfo(string text, int startIndex, int endIndex)
            {
                SetLineInfo(text, startIndex, endIndex);
            }

            public LineInfo(string text, int startIndex, int endIndex, double preTextPaddingWidth, double postTextPaddingWidth)
            {
                SetLineInfo(text, startIndex, endIndex, preTextPaddingWidth, postTextPaddingWidth);
            }

            /// <summary>
            /// Overwrites every field, so a reused instance keeps nothing from before.
            /// </summary>
            public void SetLineInfo(string text, int startIndex, int endIndex)
            {
                Text = text;
                StartIndex = startIndex;
                EndIndex = endIndex;
                PreTextPaddingWidth = 0;
                PostTextPaddingWidth = 0;
            }

            public void SetLineInfo(string text, int startIndex, int endIndex, double preTextPaddingWidth, double postTextPaddingWidth)
            {
                Text = text;
                StartIndex = startIndex;
                EndIndex = endIndex;
                PreTextPaddingWidth = preTextPaddingWidth;
                PostTextPaddingWidth = postTextPaddingWidth;
            }

            /// <summary>
            /// Marks the segment as unset with -1 indices; the panning helpers call this first, so
            /// a false return leaves an unset segment.
            /// </summary>
            public void Clear()
            {
                Text = string.Empty;
                StartIndex = -1;
                EndIndex = -1;
                PreTextPaddingWidth = 0;
                PostTextPaddingWidth = 0;
            }

            public string Text { get; set; }
            /// <summary>
            /// Index in the full text of the first character of Text.
            /// </summary>
            public int StartIndex { get; set; }
            /// <summary>
            /// Inclusive index of the last character, so a consistent segment has EndIndex -
            /// StartIndex + 1 equal to Text.Length; -1 marks an unset segment.
            /// </summary>
            public int EndIndex { get; set; }

            /// <summary>
            /// Width given to PreTextPaddingColumn when this segment is shown; Pan restores it from
            /// here.
            /// </summary>
            public double PreTextPaddingWidth { get; set; }

            public double PostTextPaddingWidth { get; set; }
        }

        /// <summary>
        /// Layout mode used on the next text update. Center selects the centred layout, and every
        /// other value, including the default Unknown, selects auto-advance.
        /// </summary>
        private TextViewerTrackingStyle m_trackingStyle = TextViewerTrackingStyle.Unknown;
        /// <summary>
        /// Empty when no text is shown; UpdateTrackingStyle checks its length to decide whether to
        /// lay the text out again.
        /// </summary>
        private string m_textForDisplay = string.Empty;
        /// <summary>
        /// Selection start in the full text, inclusive; -1 means no word is selected.
        /// </summary>
        private int m_selectedWordStartIndex = -1;
        /// <summary>
        /// Selection end in the full text, exclusive, because the selection is read as
        /// Substring(start, end - start); -1 means no word is selected.
        /// </summary>
        private int m_selectedWordEndIndex = -1;
        /// <summary>
        /// Word-boundary iterator for the default locale, reused by both layouts; SetText is called
        /// before each enumeration.
        /// </summary>
        private BreakIterator m_wordIterator = BreakIterator.CreateWordInstance(new Locale());

        // These LineInfo entries hold the calculated values of text, start and end index of each segment.
        // This allows panning to prebuilt LineInfo as-is or for the previously created segment. 
        private LinkedList<LineInfo> m_lines = new LinkedList<LineInfo>();

        // This node represents the LineInfo containing the text segment that is displayed.
        private LinkedListNode<LineInfo> m_displayedLine;

        /// <summary>
        /// InitializeComponent creates the runs and padding columns that every layout method writes
        /// to.
        /// </summary>
        public TextViewerTextControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A change runs OnDataSourceChanged, which lays the new text out from scratch; null clears
        /// the control.
        /// </summary>
        public static readonly DependencyProperty DataSourceProperty = DependencyProperty.Register("DataSource", typeof(TextViewerText), typeof(TextViewerTextControl), new PropertyMetadata(null, OnDataSourceChanged));

        public TextViewerText DataSource
        {
            get { return (TextViewerText)GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
        }

        /// <summary>
        /// A change runs OnTrackingStyleChanged, which lays the current text out again in the new
        /// mode.
        /// </summary>
        public static readonly DependencyProperty TrackingStyleProperty = DependencyProperty.Register("TrackingStyle", typeof(TextViewerTrackingStyle), typeof(TextViewerTextControl), new PropertyMetadata(TextViewerTrackingStyle.Unknown, OnTrackingStyleChanged));

        public TextViewerTrackingStyle TrackingStyle
        {
            get { return (TextViewerTrackingStyle)GetValue(TrackingStyleProperty); }
            set { SetValue(TrackingStyleProperty, value); }
        }

        /// <summary>
        /// Set by the layout and panning code to show that text exists beyond the left edge; no
        /// change callback is attached.
        /// </summary>
        public static readonly DependencyProperty AdditionalTextOnLeftProperty = DependencyProperty.Register("AdditionalTextOnLeft", typeof(bool), typeof(TextViewerTextControl), new PropertyMetadata(false));

        public bool AdditionalTextOnLeft
        {
            get { return (bool)GetValue(AdditionalTextOnLeftProperty); }
            set { SetValue(AdditionalTextOnLeftProperty, value); }
        }

        /// <summary>
        /// Set by the layout and panning code to show that text exists beyond the right edge; no
        /// change callback is attached.
        /// </summary>
        public static readonly DependencyProperty AdditionalTextOnRightProperty = DependencyProperty.Register("AdditionalTextOnRight", typeof(bool), typeof(TextViewerTextControl), new PropertyMetadata(false));

        public bool AdditionalTextOnRight
        {
            get { return (bool)GetValue(AdditionalTextOnRightProperty); }
            set { SetValue(AdditionalTextOnRightProperty, value); }
        }

        /// <summary>
        /// Copied from the data source on each text update, while the flag helpers below read
        /// DataSource.RightToLeftLanguage directly.
        /// </summary>
        public static readonly DependencyProperty IsRightToLeftLanguageProperty = DependencyProperty.Register("IsRightToLeftLanguage", typeof(bool), typeof(TextViewerTextControl), new PropertyMetadata(false));

        public bool IsRightToLeftLanguage
        {
            get { return (bool)GetValue(IsRightToLeftLanguageProperty); }
            set { SetValue(IsRightToLeftLanguageProperty, value); }
        }

        /// <summary>
        /// Maps "text exists before this segment" to a screen side. In right-to-left text the
        /// earlier characters lie to the right, so the right flag is set; otherwise the left one
        /// is.
        /// </summary>
        private void PreviousTextSegmentExists(bool isPresent)
        {
            if (DataSource.RightToLeftLanguage)
            {
                AdditionalTextOnRight = isPresent;
            }
            else
            {
                AdditionalTextOnLeft = isPresent;
            }
        }

        /// <summary>
        /// Mirror of PreviousTextSegmentExists for text after the segment: the left side in
        /// right-to-left text and the right side otherwise.
        /// </summary>
        private void NextTextSegmentExists(bool isPresent)
        {
            if (DataSource.RightToLeftLanguage)
            {
                AdditionalTextOnLeft = isPresent;
            }
            else
            {
                AdditionalTextOnRight = isPresent;
            }
        }

        /// <summary>
        /// Pans the view to display text associated in the direction specified by a direction argument.
        /// </summary>
        /// <param name="direction">Direction to pan, task associated with the arrow button selector interacted with.</param>
        public void Pan(TextViewerPanDirection direction)
        {
            // Nothing is shown until a layout has found the hosting UserControl, so there is no
            // segment to pan from.
            if (m_displayedLine == null)
            {
                return;
            }

            LinkedListNode<LineInfo> newDisplayedLine;

            // Left steps to the earlier segment in list order and Right to the later one. A new
            // segment is built and linked only when the list has no neighbour in that direction
            // yet.
            if (direction == TextViewerPanDirection.Left)
            {
                // If at the left of the beggining of the line, panning is no longer supported.
                if (m_displayedLine.Previous == null)
                {
                    LineInfo lineInfo = new LineInfo();

                    // The new segment ends just before the shown one starts. On success it becomes
                    // the list head, so later left pans reuse it.
                    if (CreatePrevPanningLineInfo(m_displayedLine.Value.StartIndex, m_textForDisplay, TextViewerTextBlock, lineInfo))
                    {
                        m_lines.AddFirst(lineInfo);
                        newDisplayedLine = m_lines.First;
                    }
                    else
                    {
                        // There is no earlier text to show, so the current runs and flags stay
                        // unchanged.
                        return;
                    }
                }
                else
                {
                    newDisplayedLine = m_displayedLine.Previous;
                }
            }
            else if (direction == TextViewerPanDirection.Right)
            {
                // If a the end of end reached, panning is no longer supported.
                if (m_displayedLine.Next == null)
                {
                    LineInfo lineInfo = new LineInfo();

                    // Builds the segment that begins right after the shown one ends and appends it
                    // as the new tail.
                    if (CreateNextPanningLineInfo(m_displayedLine.Value.EndIndex, m_textForDisplay, TextViewerTextBlock, lineInfo))
                    {
                        m_lines.AddLast(lineInfo);
                        newDisplayedLine = m_lines.Last;
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    newDisplayedLine = m_displayedLine.Next;
                }
            }
            else
            {
                // Directions other than Left and Right are ignored.
                return;
            }

            // Highlights only when the whole selection lies inside the new segment; EndIndex is
            // inclusive and the selection end exclusive, hence the + 1. Example: for segment
            // 10..19 and selection 12..15 the local indices are 2 and 5, so the runs get
            // Text[0..2), Text[2..5) and Text[5..).
            if (m_selectedWordStartIndex != -1 && m_selectedWordEndIndex != -1 &&
                m_selectedWordStartIndex >= newDisplayedLine.Value.StartIndex && m_selectedWordEndIndex <= newDisplayedLine.Value.EndIndex + 1)
            {
                int startIndex = m_selectedWordStartIndex - newDisplayedLine.Value.StartIndex;
                int endIndex = m_selectedWordEndIndex - newDisplayedLine.Value.StartIndex;
                PreSelectionRun.Text = newDisplayedLine.Value.Text.Substring(0, startIndex);
                SelectionRun.Text = newDisplayedLine.Value.Text.Substring(startIndex, endIndex - startIndex);
                PostSelectionRun.Text = newDisplayedLine.Value.Text.Substring(endIndex);
                PreTextPaddingColumn.Width = new GridLength(newDisplayedLine.Value.PreTextPaddingWidth);
                PostTextPaddingColumn.Width = new GridLength(newDisplayedLine.Value.PostTextPaddingWidth);
            }
            else
            {
                // The selection is outside this segment, so the whole segment goes into the first
                // run with nothing highlighted.
                PreSelectionRun.Text = newDisplayedLine.Value.Text;
                SelectionRun.Text = string.Empty;
                PostSelectionRun.Text = string.Empty;
                PreTextPaddingColumn.Width = new GridLength(newDisplayedLine.Value.PreTextPaddingWidth);
                PostTextPaddingColumn.Width = new GridLength(newDisplayedLine.Value.PostTextPaddingWidth);
            }

            // Updated only after the runs are filled; the early returns above leave the old node
            // current.
            m_displayedLine = newDisplayedLine;

            // Check edge cases for additional text left/right.
            PreviousTextSegmentExists(false);
            NextTextSegmentExists(false);

            // Earlier text exists whenever the segment does not start at index 0, and later text
            // whenever it ends before the last character.
            if (m_displayedLine.Value.StartIndex > 0)
            {
                PreviousTextSegmentExists(true);
            }

            if (m_displayedLine.Value.EndIndex < m_textForDisplay.Length - 1)
            {
                NextTextSegmentExists(true);
            }
        }

        /// <summary>
        /// NewValue may be null; UpdateText then only clears the control.
        /// </summary>
        private static void OnDataSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TextViewerTextControl ctrl)
            {
                ctrl.UpdateText((TextViewerText)e.NewValue);
            }
        }

        /// <summary>
        /// Passes the new style on; the current text is laid out again only if a word is selected.
        /// </summary>
        private static void OnTrackingStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TextViewerTextControl ctrl)
            {
                ctrl.UpdateTrackingStyle((TextViewerTrackingStyle)e.NewValue);
            }
        }

        /// <summary>
        /// Resets every piece of display state, including the run text and padding, so an empty or
        /// null update leaves a blank control.
        /// </summary>
        private void ClearText()
        {
            AdditionalTextOnLeft = false;
            AdditionalTextOnRight = false;
            PreTextPaddingColumn.Width = new GridLength(0);
            PostTextPaddingColumn.Width = new GridLength(0);
            ClearCurrentLineInfo();
            m_textForDisplay = string.Empty;
            m_selectedWordStartIndex = -1;
            m_selectedWordEndIndex = -1;
            PreSelectionRun.Text = "";
            SelectionRun.Text = "";
            PostSelectionRun.Text = "";
        }

        /// <summary>
        /// Drops all cached segments; the next layout or pan starts a new list.
        /// </summary>
        private void ClearCurrentLineInfo()
        {
            m_displayedLine = null;
            m_lines.Clear();
        }

        /// <summary>
        /// Clears first, so the old segments and selection never carry over into the new text, even
        /// when the new text is empty.
        /// </summary>
        private void UpdateText(TextViewerText text)
        {
            ClearText();

            if (string.IsNullOrEmpty(text?.FullText))
            {
                return;
            }

            m_textForDisplay = text.FullText; // Store the full text string so it can be referenced later for panning. 
            IsRightToLeftLanguage = text.RightToLeftLanguage;

            m_selectedWordStartIndex = text.SelectedWordStartIndex;
            m_selectedWordEndIndex = text.SelectedWordEndIndex;

            // Any style other than Center, including the default Unknown, uses the auto-advance
            // layout.
            if (m_trackingStyle == TextViewerTrackingStyle.Center)
            {
                ApplyCenterTrackingStyle(m_textForDisplay, m_selectedWordStartIndex, m_selectedWordEndIndex);
            }
            else
            {
                ApplyAutoAdvanceTrackingStyle(m_textForDisplay, m_selectedWordStartIndex, m_selectedWordEndIndex);
            }
        }

        /// <summary>
        /// The style is stored even when no layout follows, so the next UpdateText uses it.
        /// </summary>
        private void UpdateTrackingStyle(TextViewerTrackingStyle trackingStyle)
        {
            m_trackingStyle = trackingStyle;

            // With no text or no selected word, the shown layout stays as it is even though the
            // style changed.
            if (m_textForDisplay.Length > 0 && m_selectedWordStartIndex != -1 && m_selectedWordEndIndex != -1)
            {
                // Cleared here because both layouts only ever set these flags to true.
                AdditionalTextOnLeft = false;
                AdditionalTextOnRight = false;

                if (m_trackingStyle == TextViewerTrackingStyle.Center)
                {
                    ApplyCenterTrackingStyle(m_textForDisplay, m_selectedWordStartIndex, m_selectedWordEndIndex);
                }
                else
                {
                    ApplyAutoAdvanceTrackingStyle(m_textForDisplay, m_selectedWordStartIndex, m_selectedWordEndIndex);
                }
            }
        }

        /// <summary>
        /// Lays text out from the start with no padding. If the whole text fits, it is shown as one
        /// segment. Otherwise the segment holding the selected word, or the opening words when
        /// nothing is selected, is built word by word. Any earlier full-width segments are stored
        /// ahead of it for left panning, and the selected segment becomes the shown one.
        /// </summary>
        private void ApplyAutoAdvanceTrackingStyle(string fullText, int selectedWordStartIndex, int selectedWordEndIndex)
        {
            ClearCurrentLineInfo();
            PreTextPaddingColumn.Width = new GridLength(0);
            PostTextPaddingColumn.Width = new GridLength(0);

            string selection = string.Empty;

            if (selectedWordStartIndex != -1 && selectedWordEndIndex != -1)
            {
                // The end index is exclusive, so start 4 and end 7 take three characters.
                selection = fullText.Substring(selectedWordStartIndex, selectedWordEndIndex - selectedWordStartIndex);
            }

            // The width comes from the nearest UserControl ancestor of the text block. Without one
            // nothing is laid out and m_displayedLine stays null, which also disables panning.
            UserControl control = VisualTreeUtility.FindAncestor<UserControl>(TextViewerTextBlock);
            if (control != null)
            {
                double fullSize = control.ActualWidth;

                // Word splitting happens only when the full string is wider than the available
                // width.
                if (TextViewerTextBlock.MeasureString(fullText).Width > fullSize)
                {
                    // More efficient to separate text by words and use string concatenation because Run.Text.Length after any string manipulation uses UTF-16 encoded code units.
                    // To get total string length directly use TextViewerTextBlock.MeasureString(string).Length.
                    m_wordIterator.SetText(fullText);
                    List<string> words = new List<string>();

                    // Segments are collected in order; the index arithmetic below treats them as
                    // pieces that, joined together, give back the full text.
                    IEnumerator<string> enumerator = m_wordIterator.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        words.Add(enumerator.Current);
                    }

                    // With no selection, one segment is filled from the first word until the next
                    // word would overflow.
                    if (selection.Length == 0)
                    {
                        double widthTally = 0;
                        StringBuilder sb = new StringBuilder();

                        foreach (var word in words)
                        {
                            double size = TextViewerTextBlock.MeasureString(word).Width;
                            // Stops at the first word that would overflow and marks text after the
                            // segment.
                            if (widthTally + size > fullSize)
                            {
                                NextTextSegmentExists(true);
                                break;
                            }

                            sb.Append(word);

                            widthTally += size;
                        }

                        PreSelectionRun.Text = sb.ToString();
                        SelectionRun.Text = string.Empty;
                        PostSelectionRun.Text = string.Empty;

                        // Indices run from 0 to Text.Length - 1, matching the characters just
                        // placed in the run.
                        m_lines.AddFirst(new LineInfo(PreSelectionRun.Text, 0, PreSelectionRun.Text.Length - 1));
                    }
                    else
                    {
                        // Finds which word-list segment contains the selection start.
                        int selectionWordIndex = GetSelectionWordIndex(words, selectedWordStartIndex);

                        // No segment covers the start index. The runs are emptied and no LineInfo
                        // is added, so m_displayedLine becomes null and Pan does nothing.
                        if (selectionWordIndex == -1)
                        {
                            Logging.FSLogError(Logger.General, "TextViewTextControl Auto Advance failed to find selected word. This is unexpected. Clearing control.");
                            PreSelectionRun.Text = string.Empty;
                            SelectionRun.Text = string.Empty;
                            PostSelectionRun.Text = string.Empty;
                        }
                        else
                        {
                            StringBuilder currentLine = new StringBuilder();
                            double currentLineWidthTally = 0;
                            // currentLineEndIndex starts at -1 and grows by each word's length, so
                            // it always holds the inclusive index of the last character appended;
                            // for example, words of 3 and 4 characters give 2, then 6.
                            int currentLineStartIndex = 0;
                            int currentLineEndIndex = -1;

                            // Add words to current line text until the selected word is hit.
                            for (int wordIndex = 0; wordIndex < words.Count; wordIndex++)
                            {
                                if (wordIndex == selectionWordIndex)
                                {
                                    break;
                                }

                                string currentWord = words[wordIndex];
                                double currWordSize = TextViewerTextBlock.MeasureString(currentWord).Width;

                                // A word that would overflow closes the current segment, which is
                                // stored for left panning, and starts a new segment at the next
                                // character.
                                if (currentLineWidthTally + currWordSize > fullSize)
                                {
                                    PreviousTextSegmentExists(true);
                                    m_lines.AddLast(new LineInfo(currentLine.ToString(), currentLineStartIndex, currentLineEndIndex));

                                    currentLine.Clear();
                                    currentLineWidthTally = 0;
                                    currentLineStartIndex = currentLineEndIndex + 1;
                                }

                                currentLine.Append(currentWord);
                                currentLineWidthTally += currWordSize;
                                currentLineEndIndex += currentWord.Length;
                            }

                            // Start processing hightlighted word.
                            string selectedWord = words[selectionWordIndex];
                            double selectedWordSize = TextViewerTextBlock.MeasureString(selectedWord).Width;
                            // The selected word is measured on top of the words already gathered,
                            // to see whether it still fits in the same segment.
                            currentLineWidthTally += selectedWordSize;

                            // Create new line if necessary and reset any tracker variables.
                            if (currentLineWidthTally > fullSize)
                            {
                                if (currentLine.Length > 0)
                                {
                                    PreviousTextSegmentExists(true);
                                }

                                m_lines.AddLast(new LineInfo(currentLine.ToString(), currentLineStartIndex, currentLineEndIndex));

                                currentLine.Clear();
                                currentLineWidthTally = selectedWordSize;
                                currentLineStartIndex = currentLineEndIndex + 1;
                            }

                            // Inclusive end of the selected word: segment start, plus the words
                            // kept before it, plus its own length, minus one. Example: start 20,
                            // 12 characters kept before and a 5-character word give 36.
                            currentLineEndIndex = currentLineStartIndex + currentLine.Length + selectedWord.Length - 1;

                            // Continue loop to build postline text.
                            StringBuilder postLine = new StringBuilder();

                            // Words after the selection are added while they fit; the first one
                            // that does not fit marks text to the right.
                            for (int wordIndex = selectionWordIndex + 1; wordIndex < words.Count; wordIndex++)
                            {
                                string currentWord = words[wordIndex];
                                double currWordSize = TextViewerTextBlock.MeasureString(currentWord).Width;

                                if (currentLineWidthTally + currWordSize > fullSize)
                                {
                                    NextTextSegmentExists(true);
                                    break;
                                }

                                postLine.Append(currentWord);
                                currentLineWidthTally += currWordSize;
                                // Keeps the end index in step, so the stored segment covers
                                // everything shown.
                                currentLineEndIndex += currentWord.Length;
                            }

                            // At this point, we are done measuring with stand alone words. To remain consistent with autoadvance, the selection should be in the form of a space-padded regex word (as defined in the WordAndSpacesRegexString).
                            string selectionPreWhitespaceString = string.Empty;
                            string selectionPostWhitespaceString = string.Empty;

                            // The word-list segment and the selection range may differ in
                            // surrounding whitespace; any whitespace the segment has beyond the
                            // selection is found here.
                            GetPreAndPostWhitespaceDifferences(selection, selectedWord, out selectionPreWhitespaceString, out selectionPostWhitespaceString);

                            // Remove any additional padding used in spaces in previous measurements, should be empty string if there are no differences.
                            if (selectionPreWhitespaceString.Length > 0)
                            {
                                // Trims that extra whitespace off the highlighted text. It is
                                // added back to the neighbouring runs below, so the displayed
                                // characters do not change.
                                selectedWord = selectedWord.Remove(0, selectionPreWhitespaceString.Length);
                            }
                            if (selectionPostWhitespaceString.Length > 0)
                            {
                                selectedWord = selectedWord.Remove(selectedWord.Length - selectionPostWhitespaceString.Length);
                            }

                            // Set text for the UI controls.
                            PreSelectionRun.Text = currentLine.ToString() + selectionPreWhitespaceString;
                            SelectionRun.Text = selectedWord;
                            PostSelectionRun.Text = selectionPostWhitespaceString + postLine.ToString();

                            // Add final line, no padding should be set in autoadvance mode.
                            m_lines.AddLast(new LineInfo(PreSelectionRun.Text + SelectionRun.Text + PostSelectionRun.Text, currentLineStartIndex, currentLineEndIndex));
                        }
                    }
                }
                else
                {
                    // The text fits, so it is split directly at the selection indices, or shown
                    // whole when nothing is selected; one segment spans the full text.
                    if (fullText.Length > 0 && selectedWordStartIndex != -1 && selectedWordEndIndex != -1)
                    {
                        PreSelectionRun.Text = fullText.Substring(0, selectedWordStartIndex);
                        SelectionRun.Text = selection;
                        PostSelectionRun.Text = fullText.Substring(selectedWordEndIndex);
                    }
                    else
                    {
                        PreSelectionRun.Text = fullText;
                        SelectionRun.Text = string.Empty;
                        PostSelectionRun.Text = string.Empty;
                    }

                    m_lines.AddLast(new LineInfo(fullText, 0, fullText.Length - 1));
                }

                // The last segment added is the one holding the selection, or the only one, so it
                // becomes the shown one; earlier segments sit before it for left panning.
                m_displayedLine = m_lines.Last;
            }
        }

        /// <summary>
        /// Centres the selected word horizontally by sizing the two padding columns. When the text
        /// before and after the word each fit in their half, the full text is shown unchanged.
        /// Otherwise only the words nearest the selection that fit each half are kept. Without a
        /// selection, the first word is centred and the text after it fills the right half.
        /// </summary>
        private void ApplyCenterTrackingStyle(string fullText, int selectedWordStartIndex, int selectedWordEndIndex)
        {
            // Padding is not reset here; once the host is found, every branch below sets both
            // columns itself.
            ClearCurrentLineInfo();
            string selection = string.Empty;

            if (selectedWordStartIndex != -1 && selectedWordEndIndex != -1)
            {
                selection = fullText.Substring(selectedWordStartIndex, selectedWordEndIndex - selectedWordStartIndex);
            }

            UserControl control = VisualTreeUtility.FindAncestor<UserControl>(TextViewerTextBlock);
            if (control != null)
            {
                double fullSize = control.ActualWidth;

                // These should aln up with PreTextPaddingColumn.Width and PostTextPaddingColumn.Width seen later.
                // Defalt behavior, padding on both the left and right for validation of a proper center position.
                bool createNewSelectedLine = true;

                // Without a selection the wrapping path below always runs, even when the whole
                // text would fit.
                if (selection.Length > 0)
                {
                    string preselection = fullText.Substring(0, selectedWordStartIndex);
                    double preselectionWidth = TextViewerTextBlock.MeasureString(preselection).Width;

                    double selectedWordWidth = TextViewerTextBlock.MeasureString(selection).Width;

                    string postSelection = fullText.Substring(selectedWordEndIndex);
                    double postSelectionWidth = TextViewerTextBlock.MeasureString(postSelection).Width;

                    // The width each side may take once the selected word sits in the middle: half
                    // the control minus half the word.
                    double halfOfTotalWidthMinusHighlight = fullSize / 2 - selectedWordWidth / 2;

                    // Both sides must fit within that half; if either is too wide, the text is
                    // rebuilt from nearby words instead.
                    if (preselectionWidth > halfOfTotalWidthMinusHighlight || postSelectionWidth > halfOfTotalWidthMinusHighlight)
                    {
                        // Default behavior needs to be modified if it does not fit within both margins, will require word wrap behavior for both segments.
                        createNewSelectedLine = false;
                    }
                    else
                    {
                        // Set padding that will keep highlighted word centered.
                        double textPaddingPre = halfOfTotalWidthMinusHighlight - preselectionWidth;
                        // Example: width 400 and a 40-wide word give 180 per side; text widths of
                        // 100 before and 150 after leave padding of 80 and 30, and 80 + 100 + 40 +
                        // 150 + 30 fills the 400.
                        double textPaddingPost = halfOfTotalWidthMinusHighlight - postSelectionWidth;
                        PreTextPaddingColumn.Width = new GridLength(textPaddingPre);
                        PostTextPaddingColumn.Width = new GridLength(textPaddingPost);

                        PreSelectionRun.Text = preselection;
                        SelectionRun.Text = selection;
                        PostSelectionRun.Text = postSelection;

                        // Covers the whole text and stores its padding, so panning back to it
                        // restores the centred view.
                        m_lines.AddLast(new LineInfo(fullText, 0, fullText.Length - 1, textPaddingPre, textPaddingPost));
                    }
                }
                else
                {
                    createNewSelectedLine = false;
                }

                // If any segment fails to fit with words, remove selector and start wrapping text. The selected word will be processed at the very end when text wrap positining is determined. 
                if (!createNewSelectedLine)
                {
                    m_wordIterator.SetText(fullText);
                    List<string> words = new List<string>();

                    // Segments are read the same way as in auto-advance.
                    IEnumerator<string> enumerator = m_wordIterator.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        words.Add(enumerator.Current);
                    }

                    if (selection.Length == 0)
                    {
                        // Reads the first segment, relying on layout never running for empty text.
                        string firstWord = words[0];
                        double firstWordSize = TextViewerTextBlock.MeasureString(firstWord).Width;

                        // The first word is centred, so the words after it may use the right half
                        // minus half that word.
                        double halfOfTotalWidthMinusFirstWord = fullSize / 2 - firstWordSize / 2;

                        double widthTally = 0;
                        StringBuilder sb = new StringBuilder();

                        // Ignore first word.
                        for (int index = 1; index < words.Count; index++)
                        {
                            string word = words[index];
                            double size = TextViewerTextBlock.MeasureString(word).Width;
                            if (widthTally + size > halfOfTotalWidthMinusFirstWord)
                            {
                                NextTextSegmentExists(true);
                                break;
                            }

                            sb.Append(word);
                            widthTally += size;
                        }

                        // Left padding equals the free half, so the first word's centre lands
                        // mid-width. Right padding takes whatever the following words leave, and
                        // together with the text the two paddings fill the control.
                        double textPaddingPre = halfOfTotalWidthMinusFirstWord;
                        double textPaddingPost = halfOfTotalWidthMinusFirstWord - widthTally;

                        PreTextPaddingColumn.Width = new GridLength(textPaddingPre);
                        PostTextPaddingColumn.Width = new GridLength(textPaddingPost);
                        PreSelectionRun.Text = firstWord + sb.ToString();
                        SelectionRun.Text = string.Empty;
                        PostSelectionRun.Text = string.Empty;

                        // Indices run from 0 to the shown text length minus one, and both paddings
                        // are stored for panning back.
                        m_lines.AddLast(new LineInfo(PreSelectionRun.Text, 0, PreSelectionRun.Text.Length - 1, textPaddingPre, textPaddingPost));
                    }
                    else
                    {
                        int selectionWordIndex = GetSelectionWordIndex(words, selectedWordStartIndex);

                        // Same recovery as auto-advance: runs and padding are cleared and no
                        // segment is stored, so nothing can be panned.
                        if (selectionWordIndex == -1)
                        {
                            Logging.FSLogError(Logger.General, "TextViewTextControl Auto Advance failed to find selected word. This is unexpected. Clearing control.");
                            PreTextPaddingColumn.Width = new GridLength(0);
                            PostTextPaddingColumn.Width = new GridLength(0);
                            PreSelectionRun.Text = string.Empty;
                            SelectionRun.Text = string.Empty;
                            PostSelectionRun.Text = string.Empty;
                        }
                        else
                        {
                            StringBuilder sbPreword = new StringBuilder();
                            string selectedWord = string.Empty;
                            StringBuilder sbPostword = new StringBuilder();

                            double prewordWidth = 0;
                            double postwordWidth = 0;

                            double wordSize = TextViewerTextBlock.MeasureString(words[selectionWordIndex]).Width;

                            // The selction will not fit within this width, therefore no pre and post width. 
                            // Wrap display should continue.
                            if (wordSize > fullSize)
                            {
                                // A word wider than the control is shown alone with zero padding.
                                // The flags show whether other segments exist before or after it
                                // in the word list.
                                selectedWord = words[selectionWordIndex];

                                if (selectionWordIndex != 0)
                                {
                                    PreviousTextSegmentExists(true);
                                }

                                if (selectionWordIndex != words.Count - 1)
                                {
                                    NextTextSegmentExists(true);
                                }
                            }
                            else
                            {
                                // Should fit with nominal padding, check for pre-segment words.
                                double halfOfTotalWidthMinusSelectedWord = fullSize / 2 - wordSize / 2;

                                // preTally sums the widths of the words kept before the selection.
                                double preTally = 0;

                                // Walks backwards from the selection, prepending words until the
                                // next one would pass the half width.
                                for (int index = selectionWordIndex - 1; index >= 0; index--)
                                {
                                    string wordAtIndex = words[index];
                                    double wordSizeAtIndex = TextViewerTextBlock.MeasureString(wordAtIndex).Width;
                                    if (preTally + wordSizeAtIndex > halfOfTotalWidthMinusSelectedWord)
                                    {
                                        // Mark indicator button when wrapping would take place.
                                        PreviousTextSegmentExists(true);
                                        break;
                                    }

                                    sbPreword.Insert(0, wordAtIndex);
                                    preTally += wordSizeAtIndex;
                                }

                                selectedWord = words[selectionWordIndex];
                                double postTally = 0;

                                // Same walk forwards, for the words after the selection.
                                for (int index = selectionWordIndex + 1; index < words.Count; index++)
                                {
                                    string wordAtIndex = words[index];
                                    double wordSizeAtIndex = TextViewerTextBlock.MeasureString(wordAtIndex).Width;
                                    if (postTally + wordSizeAtIndex > halfOfTotalWidthMinusSelectedWord)
                                    {
                                        // Mark indicator button when wrapping would take place.
                                        NextTextSegmentExists(true);
                                        break;
                                    }

                                    sbPostword.Append(wordAtIndex);
                                    postTally += wordSizeAtIndex;
                                }

                                // Each padding is the half width left unused by that side's words,
                                // which keeps the selection centred.
                                prewordWidth = halfOfTotalWidthMinusSelectedWord - preTally;
                                postwordWidth = halfOfTotalWidthMinusSelectedWord - postTally;
                            }

                            PreTextPaddingColumn.Width = new GridLength(prewordWidth);
                            PostTextPaddingColumn.Width = new GridLength(postwordWidth);

                            // At this point, we are done measuring with stand alone words. To remain consistent with autoadvance, the selection should be in the form of a space-padded regex word (as defined in the WordAndSpacesRegexString).
                            string selectionPreWhitespaceString = string.Empty;
                            string selectionPostWhitespaceString = string.Empty;

                            // Moves any whitespace the word segment has beyond the selection out
                            // of the highlight and into the neighbouring runs.
                            GetPreAndPostWhitespaceDifferences(selection, selectedWord, out selectionPreWhitespaceString, out selectionPostWhitespaceString);

                            // Remove any additional padding used in spaces in previous measurements, should be empty string if there are no differences. 
                            if (selectionPreWhitespaceString.Length > 0)
                            {
                                selectedWord = selectedWord.Remove(0, selectionPreWhitespaceString.Length);
                            }
                            if (selectionPostWhitespaceString.Length > 0)
                            {
                                selectedWord = selectedWord.Remove(selectedWord.Length - selectionPostWhitespaceString.Length);
                            }

                            // Set text for the UI controls.
                            PreSelectionRun.Text = sbPreword.ToString() + selectionPreWhitespaceString;
                            SelectionRun.Text = selectedWord;
                            // The segment stored next spans from PreSelectionRun.Text.Length
                            // characters before the selection to PostSelectionRun.Text.Length - 1
                            // past its exclusive end. Example: selection 20..23 with 12 characters
                            // before and 8 after spans 8..30.
                            PostSelectionRun.Text = selectionPostWhitespaceString + sbPostword.ToString();

                            // Add final line.
                            m_lines.AddLast(new LineInfo(PreSelectionRun.Text + SelectionRun.Text + PostSelectionRun.Text, selectedWordStartIndex - PreSelectionRun.Text.Length, selectedWordEndIndex + PostSelectionRun.Text.Length - 1, prewordWidth, postwordWidth));
                        }
                    }
                }

                // At most one segment was added, so it becomes the shown one; left and right
                // panning build its neighbours on demand.
                m_displayedLine = m_lines.Last;
            }
        }

        // Attemmpt to map the selection's position to the index in the words array.
        private static int GetSelectionWordIndex(List<string> words, int selectionFullTextStartIndex)
        {
            int selectionWordIndex = -1;
            int wordsIndex = 0;
            string textThroughWord = ""; 

            // Joins segments in order until the joined length passes the start index; the segment
            // that crosses it holds the selection. Example: segments "The", " ", "cat" with start
            // 4 reach lengths 3, 4 and 7, so index 2 is returned. -1 means the start lies past all
            // segments.
            foreach (string word in words)
            {
                textThroughWord += word;
                if (selectionFullTextStartIndex < textThroughWord.Length)
                {
                    selectionWordIndex = wordsIndex;
                    break;
                }
                wordsIndex++;
            }

            return selectionWordIndex;
        }

        // This method tries to determines what whitespace is present in the comparison string but not in the source string. e.g. " to" -> " to ".
        // The preWhitespaceString should contain any additional spaces before non-white whitespace, e.g. preWhitespaceString = " " in the above example.
        // The postWhitespaceString should contain any additional spaces after non-white whitespace, e.g. postWhitespaceString = " " in the above example.
        private static void GetPreAndPostWhitespaceDifferences(string source, string comparison, out string preWhitespaceString, out string postWhitespaceString)
        {
            preWhitespaceString = string.Empty;
            postWhitespaceString = string.Empty;

            // Equal strings leave both outputs empty.
            if (source.CompareTo(comparison) != 0)
            {
                StringBuilder sbPreWord = new StringBuilder();

                // Parses up to and including the first non-whitespace character detected.
                for (int index = 0; index < source.Length; index++)
                {
                    char lastCheckedChar = source[index];
                    sbPreWord.Append(lastCheckedChar);
                    // First non-whitespace includes the length of the entire non-whitespace so we can use that character as an anchor for comparison.
                    if (!char.IsWhiteSpace(lastCheckedChar))
                    {
                        break;
                    }
                }
                // The anchor is source's leading whitespace plus its first non-whitespace
                // character; everything in comparison before the anchor's first occurrence is the
                // extra prefix. Example: source "cat" in "  cat " gives anchor "c" at index 2, so
                // the prefix is two spaces.
                int preWhitespaceIndex = comparison.IndexOf(sbPreWord.ToString());
                if (preWhitespaceIndex > 0)
                {
                    preWhitespaceString = comparison.Substring(0, preWhitespaceIndex);
                }

                StringBuilder sbPostWord = new StringBuilder();
                // Run through the source in reverse.
                for (int index = source.Length - 1; index >= 0; index--)
                {
                    char lastCheckedChar = source[index];
                    sbPostWord.Insert(0, lastCheckedChar);
                    // First non-whitespace includes the length of the entire non-whitespace so we can use that character as an anchor for comparison.
                    if (!char.IsWhiteSpace(lastCheckedChar))
                    {
                        break;
                    }
                }
                // The tail anchor is source's last non-whitespace character plus any whitespace
                // after it. The output is everything in comparison after the first character of
                // the anchor's last occurrence. Example: "cat" in "  cat " finds "t" at index 4,
                // giving one trailing space.
                int postWhitespaceIndex = comparison.LastIndexOf(sbPostWord.ToString());
                // No suffix is produced when the anchor is missing or sits on the final character.
                if (postWhitespaceIndex != -1 && postWhitespaceIndex < comparison.Length - 1)
                {
                    postWhitespaceString = comparison.Substring(postWhitespaceIndex + 1);
                }
            }
        }

        // Assumes there is a left side to be creating a panning line for.
        private static bool CreatePrevPanningLineInfo(int currentLineStartIndex, string fullText, TextBlock textBlock, LineInfo lineInfo)
        {
            // Cleared first, so a false return leaves the caller's LineInfo unset.
            lineInfo.Clear();

            // There is no earlier text when the current segment starts at 0 or is unset.
            if (currentLineStartIndex == -1 || currentLineStartIndex == 0 || fullText.Length == 0 || textBlock == null)
            {
                return false;
            }

            UserControl control = VisualTreeUtility.FindAncestor<UserControl>(textBlock);

            if (control != null)
            {
                double fullSize = control.ActualWidth;

                // Short circuit if text fits, possible if incoming fullText param has been updated.
                if (textBlock.MeasureString(fullText).Width > fullSize)
                {
                    // The matches rebuild the full text end to end, so summing their lengths gives
                    // each match's start index.
                    MatchCollection matches = WordAndSpacesRegex.Matches(fullText);

                    if (matches.Count > 0)
                    {
                        int foundMatchIndex = -1;
                        int runThroughIndex = 0;

                        // Finds the first match that starts at or after the current segment's
                        // start, and runThroughIndex then holds that match's start offset.
                        // Example: matches "ab  ", "cd ", "e" start at 0, 4 and 7, so a segment
                        // starting at 4 selects match 1.
                        for (int index = 0; index < matches.Count; index++)
                        {
                            Match match = matches[index];
                            int matchEndingIndex = (runThroughIndex + match.Value.Length - 1);

                            if (currentLineStartIndex <= runThroughIndex)
                            {
                                foundMatchIndex = index;
                                break;
                            }

                            runThroughIndex = matchEndingIndex + 1;
                        }

                        // -1 means the start lies past every match, and 0 means nothing precedes
                        // it; neither gives a segment.
                        if (foundMatchIndex != -1 && foundMatchIndex != 0)
                        {
                            StringBuilder sb = new StringBuilder();
                            double sizeTally = 0;

                            // Start from match before current line start index.
                            for (int index = foundMatchIndex - 1; index >= 0; index--)
                            {
                                string word = matches[index].Value;
                                double size = textBlock.MeasureString(word).Width;
                                // Stops at the first match that would overflow, so the segment
                                // holds as many whole matches before the boundary as fit.
                                if (sizeTally + size > fullSize)
                                {
                                    break;
                                }

                                sb.Insert(0, word);

                                sizeTally += size;
                            }

                            // The segment ends at runThroughIndex - 1, just before the boundary
                            // match, and starts sb.Length characters earlier. The unused width
                            // goes into the pre-text padding with none after the text; for
                            // example, width 400 and a tally of 310 give 90.
                            lineInfo.SetLineInfo(sb.ToString(), runThroughIndex - sb.Length, (runThroughIndex - 1), (fullSize - sizeTally), 0);

                            return true;
                        }
                    }
                }
            }

            return false;
        }

        // Assumes there is a right hand segment to be creating a panning line for.
        private static bool CreateNextPanningLineInfo(int currentLineEndIndex, string fullText, TextBlock textBlock, LineInfo lineInfo)
        {
            lineInfo.Clear();

            // There is no later text when the segment is unset or already ends on the last
            // character.
            if (currentLineEndIndex == -1 || fullText.Length == 0 || currentLineEndIndex == fullText.Length - 1 || textBlock == null)
            {
                return false;
            }

            UserControl control = VisualTreeUtility.FindAncestor<UserControl>(textBlock);

            if (control != null)
            {
                double fullSize = control.ActualWidth;

                // Short circuit if text fits, possible if incoming fullText param has been updated.
                if (textBlock.MeasureString(fullText).Width > fullSize)
                {
                    MatchCollection matches = WordAndSpacesRegex.Matches(fullText);

                    if (matches.Count > 0)
                    {
                        int foundMatchIndex = -1;
                        int runThroughIndex = 0;

                        // Looks for the match whose inclusive end equals the segment end; a
                        // segment that ends inside a match finds none and returns false. Example:
                        // with "ab  ", "cd ", "e", an end of 3 selects match 0.
                        for (int index = 0; index < matches.Count; index++)
                        {
                            Match match = matches[index];
                            int matchEndingIndex = (runThroughIndex + match.Value.Length - 1);

                            if (currentLineEndIndex == matchEndingIndex)
                            {
                                foundMatchIndex = index;
                                break;
                            }

                            runThroughIndex = matchEndingIndex + 1;
                        }

                        // The last match has nothing after it, so no segment is built.
                        if (foundMatchIndex != -1 && foundMatchIndex != matches.Count - 1)
                        {
                            StringBuilder sb = new StringBuilder();
                            double sizeTally = 0;

                            // Start from match after current line ends index.
                            for (int index = foundMatchIndex + 1; index < matches.Count; index++)
                            {
                                string word = matches[index].Value;
                                double size = textBlock.MeasureString(word).Width;
                                // Stops at the first match that would overflow, so the segment
                                // holds as many whole matches after the boundary as fit.
                                if (sizeTally + size > fullSize)
                                {
                                    break;
                                }

                                sb.Append(word);

                                sizeTally += size;
                            }

                            // Starts right after the current segment and spans sb.Length
                            // characters, with zero padding from the three-argument SetLineInfo.
                            // Example: end 3 followed by "cd e" gives 4..7.
                            lineInfo.SetLineInfo(sb.ToString(), (currentLineEndIndex + 1), (currentLineEndIndex + sb.Length));

                            return true;
                        }
                    }
                }
            }

            return false;
        }
    }
}
