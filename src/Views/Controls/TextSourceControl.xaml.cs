/*
 * Shows an icon for where the viewed text came from, making one of three images visible for each
 * known TextSource value. It also hides the control briefly when BaseFontSize changes so that
 * layout can settle. Both effects run from the dependency properties' change callbacks, so they
 * happen only on an actual change and not for the default values.
 */
using BrailleAndTextViewer.Shared;
using FSLogging;
using System.Windows;
using System.Windows.Controls;

namespace BrailleAndTextViewer.Views.Controls
{
    public partial class TextSourceControl : UserControl
    {
        public static readonly DependencyProperty BaseFontSizeProperty = DependencyProperty.Register(nameof(BaseFontSize), typeof(double), typeof(TextSourceControl), new PropertyMetadata(32.0, OnBaseFontSizeChanged));
        /// <summary>
        /// The default Unknown does not trigger OnTextSourceChanged, so image visibility stays as
        /// the XAML defines it until a real source is assigned.
        /// </summary>
        public static readonly DependencyProperty TextSourceProperty = DependencyProperty.Register(nameof(TextSource), typeof(TextViewerTextSource), typeof(TextSourceControl), new PropertyMetadata(TextViewerTextSource.Unknown, OnTextSourceChanged));

        public double BaseFontSize
        {
            get { return (double)GetValue(BaseFontSizeProperty); }

            set { SetValue(BaseFontSizeProperty, value); }
        }

        public TextViewerTextSource TextSource
        {
            get { return (TextViewerTextSource)GetValue(TextSourceProperty); }

            set { SetValue(TextSourceProperty, value); }
        }


        public TextSourceControl()
        {
            InitializeComponent();
        }

        private static void OnBaseFontSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Hands the new size to UpdateImageSize, which hides the control and queues a
            // relayout.
            if (d is TextSourceControl ctrl) ctrl.UpdateImageSize((double)e.NewValue);
        }

        private static void OnTextSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TextSourceControl ctrl) ctrl.UpdateImage((TextViewerTextSource)e.NewValue);
        }

        private void UpdateImage(TextViewerTextSource textSource)
        {
            Logging.FSLog(Logger.General, $"New text source is {textSource}.");

            switch(textSource)
            {
                case TextViewerTextSource.Control:
                    ControlImage.Visibility = Visibility.Visible;
                    CursorImage.Visibility = Visibility.Collapsed;
                    MouseImage.Visibility = Visibility.Collapsed;
                    break;
                case TextViewerTextSource.Cursor:
                    ControlImage.Visibility = Visibility.Collapsed;
                    CursorImage.Visibility = Visibility.Visible;
                    MouseImage.Visibility = Visibility.Collapsed;
                    break;
                case TextViewerTextSource.Mouse:
                    ControlImage.Visibility = Visibility.Collapsed;
                    CursorImage.Visibility = Visibility.Collapsed;
                    MouseImage.Visibility = Visibility.Visible;
                    break;
                // Unknown and any other unlisted value hide all three images and log an error.
                default:
                    Logging.FSLogError(Logger.General, $"Unknown text source {textSource}.");
                    ControlImage.Visibility = Visibility.Collapsed;
                    CursorImage.Visibility = Visibility.Collapsed;
                    MouseImage.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        private void UpdateImageSize(double baseFontSize)
        {
            // Hide the image and prevent visual regression while we resize.
            Visibility = Visibility.Hidden;

            // Now that the content is in place, queue onto the dispatcher to allow
            // WPF to layout our changes to this window
            Dispatcher.BeginInvoke(() =>
            {
                // This runs later on the dispatcher, where UpdateLayout forces a measure and
                // arrange pass so the control reappears already laid out at its new size; hiding
                // with Hidden rather than Collapsed keeps its layout space in the meantime.
                UpdateLayout();
                Visibility = Visibility.Visible;
            });
        }
    }
}
