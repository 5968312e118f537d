/*
 * Wraps a Color in a new SolidColorBrush for binding, and reads a brush's Color back. Any other
 * input type yields null in both directions.
 */
using System; 
using System.Windows.Data; 
using System.Windows.Media;

namespace BrailleAndTextViewer.ViewModels.Converters
{
	[ValueConversion(typeof(Color), typeof(SolidColorBrush))] 
	public class ColorToSolidColorBrushConverter : IValueConverter
	{ 
		#region IValueConverter Members 
		public object? Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) 
		{
			if (value is not Color color) 
			{ 
				return null; 
			}

			// A new brush is created on every conversion, so brushes are not shared between
			// bindings.
			return new SolidColorBrush(color); 
		}

		public object? ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) 
		{

			if (value is not SolidColorBrush brush) 
			{ 
				return null; 
			} 
			return brush.Color; 
		} 
		#endregion 
	}
}
