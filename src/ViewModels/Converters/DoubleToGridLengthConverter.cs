/*
 * Turns a double into a pixel-sized GridLength for row or column sizes, and back into its numeric
 * value.
 */
using System.Windows.Data;
using System.Windows;

namespace BrailleAndTextViewer.ViewModels.Converters
{
    public class DoubleToGridLengthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // An unboxing cast, so a value that is not a boxed double throws InvalidCastException.
            return new GridLength((double)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var gridLength = (GridLength)value;
            // Returns the numeric Value whatever the length's unit type.
            return gridLength.Value;
        }
    }
}
