/*
 * Draws a single arrow glyph that signals more text lies off to one side of the text line. Four
 * dependency properties drive it: each static change callback casts the new value and calls one
 * private update method, which sets the inner text block's glyph, foreground, font size with
 * padding, or visibility. WPF runs these callbacks only when a value changes, not for registered
 * defaults, so the constructor applies the default direction itself. Color, font size and active
 * state reach the text block only once those properties are first changed.
 */
using BrailleAndTextViewer.Utilities;
using FSLogging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BrailleAndTextViewer.Views.Controls
{
    /// <summary>
    /// Interaction logic for AdditionalTextIndicatorControl.xaml
    /// </summary>
    public partial class AdditionalTextIndicatorControl : UserControl
    {
        /// <summary>
        /// The amount the fill color should be darkened.
        /// </summary>
        private const int FillDarkenPercent = -40;

        /// <summary>
        /// The factor by which the font size should be reduced.
        /// </summary>
        private const double FontReductionFactor = 0.6;

        /// <summary>
        /// The factor by which the padding size of <see cref="IndicatorText"/> should be based on its font size.
        /// </summary>
        private const double PaddingWidthFactor = 0.25;

        /// <summary>
        /// Constructor
        /// </summary>
        public AdditionalTextIndicatorControl()
        {
            // Must run first because the update methods write to IndicatorText, which exists only
            // after the XAML is loaded.
            InitializeComponent();

            // Property-changed callbacks do not run for the default value, so without this call
            // the Left arrow glyph would never be set.
            UpdateIndicatorDirection(Direction);
        }

        #region Public Variables

        /// <summary>
        /// The color to use when constructing the colors of the additional indicators. The text of the indicator will be slightly darkened from the base color.
        /// </summary>
        public Color BaseColor
        {
            get => (Color) GetValue(BaseColorProperty);
            set => SetValue(BaseColorProperty, value);
        }

        /// <summary>
        /// Each change recolors the glyph through OnBaseColorChanged and UpdateIndicatorColor.
        /// </summary>
        public static readonly DependencyProperty BaseColorProperty = DependencyProperty.Register(
            nameof(BaseColor), 
            typeof(Color), 
            typeof(AdditionalTextIndicatorControl),
            new PropertyMetadata(Colors.Black, OnBaseColorChanged));

        /// <summary>
        /// The base font size to use when constructing the size of the additional indicators. This size will be adjustly slightly such that it fits in the window.
        /// </summary>
        public double BaseFontSize
        {
            get => (double)GetValue(BaseFontSizeProperty);
            set => SetValue(BaseFontSizeProperty, value);
        }

        /// <summary>
        /// Set values are scaled by FontReductionFactor, e.g. 32 gives a 19.2 px glyph with 4.8 px
        /// side padding.
        /// </summary>
        public static readonly DependencyProperty BaseFontSizeProperty = DependencyProperty.Register(
            nameof(BaseFontSize),
            typeof(double),
            typeof(AdditionalTextIndicatorControl),
            new PropertyMetadata(32.0, OnBaseFontSizeChanged));

        /// <summary>
        /// Which direction the indicator is pointing.
        /// </summary>
        public AdditionalTextDirection Direction
        {
            get => (AdditionalTextDirection)GetValue(DirectionProperty);
            set => SetValue(DirectionProperty, value);
        }

        /// <summary>
        /// Left shows ◀ and Right shows ▶; only this property's default is applied in the
        /// constructor.
        /// </summary>
        public static readonly DependencyProperty DirectionProperty = DependencyProperty.Register(
            nameof(Direction),
            typeof(AdditionalTextDirection), 
            typeof(AdditionalTextIndicatorControl), 
            new PropertyMetadata(AdditionalTextDirection.Left, OnDirectionChanged));

        /// <summary>
        /// Whether or not the <see cref="AdditionalTextIndicatorControl"/> should be shown or hidden.
        /// </summary>
        public bool IsActive
        {
            get => (bool)GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }

        /// <summary>
        /// True shows the glyph; false hides it while it keeps its layout space.
        /// </summary>
        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register(
            nameof(IsActive),
            typeof(bool),
            typeof(AdditionalTextIndicatorControl),
            new PropertyMetadata(false, OnIsActiveChanged));

        /// <summary>
        /// Encapsulates the possible the additional text directions.
        /// </summary>
        public enum AdditionalTextDirection
        {
            Left,
            Right
        }

        #endregion

        /// <summary>
        /// Each static callback routes the change to the owning instance; the pattern match skips
        /// any other DependencyObject.
        /// </summary>
        private static void OnBaseColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is AdditionalTextIndicatorControl control)
            {
                control.UpdateIndicatorColor((Color)e.NewValue);
            }
        }

        private static void OnBaseFontSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is AdditionalTextIndicatorControl control)
            {
                control.UpdateIndicatorSize((double)e.NewValue);
            }
        }

        private static void OnDirectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is AdditionalTextIndicatorControl control)
            {
                control.UpdateIndicatorDirection((AdditionalTextDirection)e.NewValue);
            }
        }

        private static void OnIsActiveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is AdditionalTextIndicatorControl control)
            {
                control.UpdateIndicatorVisibility((bool)e.NewValue);
            }
        }

        /// <summary>
        /// Updates <see cref="IndicatorText"/>'s foreground.
        /// 
        /// Calls <see cref="ColorUtility.AdjustLightness(Color, int)"/> to adjust the foreground.
        /// </summary>
        /// <param name="baseColor">the base color</param>
        private void UpdateIndicatorColor(Color baseColor)
        {
            // FillDarkenPercent of -40 is passed as the lightness adjustment, and a new brush
            // replaces the previous one on every change.
            Color indicatorColor = ColorUtility.AdjustLightness(baseColor, FillDarkenPercent);

            Logging.FSLog(Logger.General, $"New indicator color is {indicatorColor}.");
            IndicatorText.Foreground = new SolidColorBrush(indicatorColor);
        }

        /// <summary>
        /// Updates <see cref="IndicatorText"/>'s font size based on a base font size.
        /// </summary>
        /// <param name="fontSize">the base font size in pixels</param>
        private void UpdateIndicatorSize(double fontSize)
        {
            // Example: a base size of 32 times 0.6 gives 19.2 px.
            double newFontSize = fontSize * FontReductionFactor;
            Logging.FSLog(Logger.General, $"New indicator font size is {newFontSize}.");
            IndicatorText.FontSize = newFontSize;

            // Padding scales with the reduced size, 19.2 × 0.25 = 4.8 px on left and right and
            // none above or below, so spacing stays proportional to the arrow.
            double paddingWidth = newFontSize * PaddingWidthFactor;
            IndicatorText.Padding = new Thickness(paddingWidth, 0d, paddingWidth, 0d);
        }

        /// <summary>
        /// Updates <see cref="IndicatorText"/> by changing its text to reflect which way the indicator is pointing.
        /// </summary>
        /// <param name="direction">which way the indicator should point</param>
        private void UpdateIndicatorDirection(AdditionalTextDirection direction)
        {
            Logging.FSLog(Logger.General, $"New indicator direction is {direction}.");

            // A value outside Left and Right leaves the current glyph unchanged.
            switch (direction)
            {
                case AdditionalTextDirection.Left:
                    IndicatorText.Text = "◀";
                    break;
                case AdditionalTextDirection.Right:
                    IndicatorText.Text = "▶";
                    break;
            }
        }

        /// <summary>
        /// Updates <see cref="AdditionalTextIndicatorControl"/> visibility
        /// </summary>
        /// <param name="isActive">whether or not the control is active</param>
        private void UpdateIndicatorVisibility(bool isActive)
        {
            // Hidden rather than Collapsed, so the text block still takes up its space when
            // inactive.
            IndicatorText.Visibility = isActive ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
