/*
 * Maps between the shared WindowPosition enum and the app bar's DockEdge. Only Top and Bottom have
 * counterparts, and a value of the wrong type yields null.
 */
using BrailleAndTextViewer.Shared;
using BrailleAndTextViewer.WpfAppBar;
using System.Windows.Data;

namespace BrailleAndTextViewer.ViewModels.Converters
{
    [ValueConversion(typeof(WindowPosition), typeof(DockEdge))]
    public class WindowPositionToDockEdgeConverter : IValueConverter
    {
        public object? Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is not WindowPosition direction)
            {
                return null;
            }

            // Any WindowPosition other than Top or Bottom falls through to this default, so the
            // bar docks at the top.
            DockEdge dockEdge = DockEdge.Top;

            switch (direction)
            {
                case WindowPosition.Top:
                    dockEdge = DockEdge.Top;
                    break;
                case WindowPosition.Bottom:
                    dockEdge = DockEdge.Bottom;
                    break;
            }

            return dockEdge;
        }

        public object? ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is not DockEdge edge)
            {
                return null;
            }

            // Edges other than Top and Bottom, such as left or right, come back as Unknown.
            WindowPosition dockedDirection = WindowPosition.Unknown;

            switch (edge)
            {
                case DockEdge.Top:
                    dockedDirection = WindowPosition.Top;
                    break;
                case DockEdge.Bottom:
                    dockedDirection = WindowPosition.Bottom;
                    break;
            }

            return dockedDirection;
        }
    }
}
