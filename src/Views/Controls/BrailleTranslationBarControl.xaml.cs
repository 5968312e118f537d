/*
 * Draws a bar whose position and width callers set directly and whose fill is a darkened shade of
 * BaseColor, recomputed and logged each time that property changes.
 */
using BrailleAndTextViewer.Utilities;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BrailleAndTextViewer.Views.Controls
{
    public partial class BrailleTranslationBarControl : UserControl, IBrailleTranslationBar
    {
        public static readonly DependencyProperty BaseColorProperty = DependencyProperty.Register(nameof(BaseColor), typeof(Color), typeof(BrailleTranslationBarControl), new PropertyMetadata(Colors.Black, OnBaseColorChanged));

        private const int FillDarkenPercent = -40;

        public BrailleTranslationBarControl()
        {
            InitializeComponent();
        }

        public Color BaseColor
        {
            get
            {
                return (Color)GetValue(BaseColorProperty);
            }
            set
            {
                SetValue(BaseColorProperty, value);
            }
        }

        public void SetPosition(double x, double y)
        {
            // Offsets the bar from its container's top-left corner through the left and top
            // margins only.
            BrailleTranslationBar.Margin = new Thickness(x, y, 0, 0);
        }

        public void SetWidth(double width)
        {
            BrailleTranslationBar.Width = width;
        }

        private static void OnBaseColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // WPF runs this only when the value changes, so the default black never reaches
            // UpdateFill and the bar keeps its XAML fill until BaseColor is set to another colour.
            if (d is BrailleTranslationBarControl ctrl)
                ctrl.UpdateFill((Color)e.NewValue);
        }

        private void UpdateFill(Color baseColor)
        {
            Color adjustedColor = ColorUtility.AdjustLightness(baseColor, FillDarkenPercent);
            FSLogging.Logging.FSLog(Logger.General, $"New Fill color is {adjustedColor}.");
            BrailleTranslationBar.Fill = new SolidColorBrush(adjustedColor);
        }
    }
}
