/*
 * Generic two-value converter. The True and False values come from the constructor, and a subclass
 * fixes them for one target type.
 */
using System.Windows.Data;

namespace BrailleAndTextViewer.ViewModels.Converters
{
    // http://www.codeproject.com/Tips/312578/WPF-Boolean-Converter-for-Enum-or-bool
    public class BooleanConverter<T> : IValueConverter
    {
        public BooleanConverter(T trueValue, T falseValue)
        {
            True = trueValue;
            False = falseValue;
        }

        public T True { get; set; }
        public T False { get; set; }

        public virtual object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Anything that is not a boolean true, including null, maps to the False value.
            return value is true ? True : False;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Returns true only for a value of type T equal to True. Any other value, for example
            // Hidden when True is Visible, gives false.
            return value is T typedValue && EqualityComparer<T>.Default.Equals(typedValue, True);
        }
    }
}
