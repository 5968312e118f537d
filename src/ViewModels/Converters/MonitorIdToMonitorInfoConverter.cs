/*
 * Turns a monitor index from the settings into that monitor, in the order MonitorInfo enumerates
 * them, or the primary monitor where there is no such index. One-way only, since ConvertBack
 * throws.
 */
using BrailleAndTextViewer.WpfAppBar;
using System.Windows.Data;

namespace BrailleAndTextViewer.ViewModels.Converters
{
    [ValueConversion(typeof(int), typeof(MonitorInfo))]
    public class MonitorIdToMonitorInfoConverter : IValueConverter
    {
        public object? Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var monitors = MonitorInfo.GetAllMonitors().ToList();
            var index = value is int monitorId ? monitorId : -1;

            return index >= 0 && index < monitors.Count ? monitors[index] : monitors.FirstOrDefault(monitor => monitor.IsPrimary);
        }

        public object? ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
