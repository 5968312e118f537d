/*
 * Shows a braille string as three runs (text before the selection, the selection, text after it)
 * and rebuilds them whenever DataSource is set to a new value. When the whole string is wider than
 * the nearest ancestor UserControl, the text is cut at word boundaries into width-limited
 * segments. Only the first segment that reaches the selection start is shown, so the selection
 * stays in view. GetSelectionRect then reports the area the selection run occupies.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Text.RegularExpressions;
using BrailleAndTextViewer.Utilities;
using BrailleAndTextViewer.Extensions;
using System;
using System.Collections.Generic;

namespace BrailleAndTextViewer.Views.Controls
{
    public partial class BrailleTextControl : UserControl, IBrailleMessageControl
    {

        /// <summary>
        /// Each match is one word plus the separators before it (whitespace or the two listed
        /// braille characters), and also the trailing separators when they end the text, so
        /// consecutive matches tile the whole string without gaps.
        /// </summary>
        private static Regex WordAndSpacesRegex = new Regex(@"[\s\u2800\u28C0]*[^\s\u2800\u28C0]+(?:[\s\u2800\u28C0]*$)?");

        public static readonly DependencyProperty DataSourceProperty = DependencyProperty.Register(nameof(DataSource), typeof(ViewModels.BrailleText), typeof(BrailleTextControl), new PropertyMetadata(null, OnDataSourceChanged));

        public BrailleTextControl()
        {
            InitializeComponent();
        }

        public ViewModels.BrailleText DataSource
        {
            get { return (ViewModels.BrailleText)GetValue(DataSourceProperty); }

            set { SetValue(DataSourceProperty, value); }
        }

        public Rect GetSelectionRect()
        {
            if (string.IsNullOrEmpty(SelectionRun?.Text))
                return Rect.Empty;

            // The forward rect of the first selected character and the backward rect of the last
            // one are joined, giving a box from the selection's start to its end.
            Rect startRect = SelectionRun.ElementStart.GetCharacterRect(LogicalDirection.Forward);
            Rect endRect = SelectionRun.ElementEnd.GetCharacterRect(LogicalDirection.Backward);
            return Rect.Union(startRect, endRect);
        }

        private static void OnDataSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is BrailleTextControl ctrl) ctrl.UpdateInlines((ViewModels.BrailleText)e.NewValue);
        }

        private void ClearInlines()
        {
            PreSelectionRun.Text = "";
            SelectionRun.Text = "";
            PostSelectionRun.Text = "";
        }

        private void UpdateInlines(ViewModels.BrailleText brailleText)
        {
            // Clearing first is required because UpdateInlinesWithSegment sets the pre and post
            // runs only when they have content, so old text would otherwise remain.
            ClearInlines();

            if (string.IsNullOrEmpty(brailleText?.FullText))
            {
                // nothing to do
                return;
            }

            UserControl? parentControl = VisualTreeUtility.FindAncestor<UserControl>(BrailleTextBlock);
            // With no ancestor UserControl, or with text that fits, execution falls through to
            // showing the full string.
            if (parentControl != null && BrailleTextBlock.MeasureString(brailleText.FullText).Width > parentControl.ActualWidth)
            {
                var segments = GetTextSegments(brailleText, parentControl.ActualWidth);
                foreach (var segment in segments)
                {
                    // Segments are ordered and contiguous, so the first one whose end reaches the
                    // selection start also contains it; with no selection (negative start) this
                    // picks the first segment.
                    if (brailleText.SelectionStartIndex <= segment.EndIndex)
                    {
                        UpdateInlinesWithSegment(brailleText, segment);
                        return;
                    }
                }
            }

            TextSegment fullSegment = new TextSegment
            {
                EndIndex = brailleText.FullText.Length - 1
            };
            UpdateInlinesWithSegment(brailleText, fullSegment);
        }

        private void UpdateInlinesWithSegment(ViewModels.BrailleText brailleText, TextSegment segment)
        {
            if (brailleText.SelectionStartIndex < 0 || brailleText.SelectionEndIndex < 0)
            {
                PreSelectionRun.Text = brailleText.FullText.Substring(segment.StartIndex, segment.EndIndex - segment.StartIndex + 1);
                SelectionRun.Text = "";
                PostSelectionRun.Text = "";
                return;
            }

            int selStart = brailleText.SelectionStartIndex;
            int selEnd = Math.Min(brailleText.SelectionEndIndex, segment.EndIndex);

            // selStart is never before segment.StartIndex here, because the chosen segment is the
            // first one ending at or after it; only the selection end is clamped to the segment.
            // Example: text "ab cd", segment 0..4, selection 3..4 gives pre "ab ", selection "cd"
            // and no post text.
            if (selStart > segment.StartIndex)
                PreSelectionRun.Text = brailleText.FullText.Substring(segment.StartIndex, selStart - segment.StartIndex);

            SelectionRun.Text = brailleText.FullText.Substring(selStart, selEnd - selStart + 1);

            if (selEnd < segment.EndIndex)
                PostSelectionRun.Text = brailleText.FullText.Substring(selEnd + 1, segment.EndIndex - selEnd);
        }

        private List<TextSegment> GetTextSegments(ViewModels.BrailleText brailleText, double maxSegmentWidth)
        {
            double currentWidth = 0.0;
            var segments = new List<TextSegment>();
            var currentSegment = new TextSegment { EndIndex = -1 };

            foreach (Match match in WordAndSpacesRegex.Matches(brailleText.FullText))
            {
                double wordWidth = BrailleTextBlock.MeasureString(match.Value).Width;
                // A segment closes only when adding this match would exceed the width and the
                // segment already holds text, so a word wider than the limit still gets a segment
                // of its own. Example with limit 100 and match widths 60, 50, 30: 60 fits, 50
                // starts segment two at width 50, and 30 joins it at 80.
                if (currentWidth + wordWidth > maxSegmentWidth && currentSegment.EndIndex >= currentSegment.StartIndex)
                {
                    // Start a new segment
                    int nextSegmentStart = currentSegment.EndIndex + 1;
                    segments.Add(currentSegment);
                    currentWidth = wordWidth;

                    currentSegment = new TextSegment { StartIndex = nextSegmentStart, EndIndex = nextSegmentStart + match.Value.Length - 1 };
                }
                else
                {
                    // Add to the current segmnet
                    currentWidth += wordWidth;
                    currentSegment.EndIndex += match.Value.Length; // Move end pointer with the added match text
                }
            }

            // Add the last segment
            segments.Add(currentSegment);

            return segments;
        }

        private class TextSegment
        {
            public int StartIndex { get; set; }
            public int EndIndex { get; set; }
        }
    }
}
