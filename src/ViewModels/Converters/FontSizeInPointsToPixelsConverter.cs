/*
 * Reads a double as a size in points and returns it in WPF device-independent pixels. One-way
 * only, since ConvertBack throws.
 */
namespace BrailleAndTextViewer.ViewModels.Converters
{
	internal class FontSizeInPointsToPixelsConverter : System.Windows.Data.IValueConverter
	{
		public object? Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var sizeInPoints = (double)value;
			var fontSizeConverter = new System.Windows.FontSizeConverter();
			// FontSizeConverter parses the "pt" suffix and scales by 96/72, so 12 points become 16
			// pixels.
			var fontSizeInPixels = (double)fontSizeConverter.ConvertFrom($"{sizeInPoints}pt");
			return fontSizeInPixels;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
