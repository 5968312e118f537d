/*
 * Binds a boolean to text alignment: true gives Right, and false or any non-boolean gives Left.
 */
using System.Windows.Data;
using System.Windows;

namespace BrailleAndTextViewer.ViewModels.Converters
{
    [ValueConversion(typeof(bool), typeof(TextAlignment))]
    public sealed class BooleanToTextAlignConverter : BooleanConverter<TextAlignment>
    {
        public BooleanToTextAlignConverter() : 
            base(TextAlignment.Right, TextAlignment.Left) { }
    }
}
