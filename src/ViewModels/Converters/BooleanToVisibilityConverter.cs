/*
 * Shows an element for true and collapses it, freeing its layout space, for false or for a
 * non-boolean.
 */
using System.Windows.Data;
using System.Windows;

namespace BrailleAndTextViewer.ViewModels.Converters
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public sealed class BooleanToVisibilityConverter : BooleanConverter<Visibility>
    {
        public BooleanToVisibilityConverter() :
            base(Visibility.Visible, Visibility.Collapsed) { }
    }
}
