/*
 * Measures how large a string would be in a TextBlock's typeface and size at the block's current
 * DPI.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BrailleAndTextViewer.Extensions
{
    public static class TextBlockExtensions
    {
        public static Size MeasureString(this TextBlock textblock, string text)
        {
            DpiScale sourceDpi = VisualTreeHelper.GetDpi(textblock);

            // Layout is fixed left to right and the brush has no effect on size, so only the font
            // properties and PixelsPerDip change the result.
            var formattedText = new FormattedText(
                text,
                System.Globalization.CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                new Typeface(textblock.FontFamily, textblock.FontStyle, textblock.FontWeight, textblock.FontStretch),
                textblock.FontSize,
                Brushes.Black,
                sourceDpi.PixelsPerDip);

            // The width counts trailing whitespace, so "ab  " measures wider than "ab".
            return new Size(formattedText.WidthIncludingTrailingWhitespace, formattedText.Height);
        }
    }
}
