/*
 * Keeps the docked strip's reserved height matched to its content, and pushes a bitmap of that
 * content to a renderer from the service locator whenever braille or text changes, a pan happens,
 * or the content resizes. The view model's events and the resize handler all end in
 * UpdateFusionRender, which forces layout, takes a snapshot of dock position, pixel height and
 * bitmap bytes, and forwards it. Snapshots are dropped when docked on an edge other than top or
 * bottom, or when the rendered height is 25 pixels or less.
 */
using BrailleAndTextViewer.Services;
using BrailleAndTextViewer.Shared;
using BrailleAndTextViewer.Utilities;
using BrailleAndTextViewer.ViewModels;
using BrailleAndTextViewer.Views.Behaviors;
using BrailleAndTextViewer.WpfAppBar;
using System.Windows;
using System.Windows.Input;
using FSLogging;

namespace BrailleAndTextViewer.Views
{
    public partial class MainWindow
    {
        /// <summary>
        /// Snapshots of this pixel height or less are not forwarded, e.g. content rendering at 20
        /// px is skipped.
        /// </summary>
        private const double MinimumValidWindowHeight = 25;

        /// <summary>
        /// Checked for null before every render, so rendering is skipped when no renderer is
        /// present.
        /// </summary>
        private readonly IFusionRenderer m_fusionRenderer;

        public MainWindow()
        {
            MainViewModel viewModel = new MainViewModel();
            viewModel.BrailleMessageUpdated += OnBrailleMessageUpdated;
            viewModel.TextMessageUpdated += OnTextMessageUpdated;
            viewModel.TextViewerPanMessageReceived += OnTextViewerPanMessageReceived;
            DataContext = viewModel;

            InitializeComponent();

            // Until this line the field is null, so any render attempt earlier in construction
            // does nothing.
            m_fusionRenderer = ServiceLocator.Get<IFusionRenderer>();
        }

        private void OnBrailleMessageUpdated() 
        {
            // The translation bar is refreshed before the snapshot so the captured image includes
            // the new braille.
            BrailleMessageBehavior.UpdateBrailleTranslationBar();
            UpdateFusionRender();
        }

        private void OnTextMessageUpdated() 
        {
            UpdateFusionRender();
        }

        private void OnTextViewerPanMessageReceived(object? sender, TextViewerPanMessageReceivedArgs e)
        {
            // Pans arriving while the text viewer is not visible are ignored and trigger no
            // render.
            if (TextViewer.Visibility == Visibility.Visible)
            {
                TextViewer.Pan(e.PanDirection);

                UpdateFusionRender();
            }
        }

        /// <summary>
        /// Occurs when the main window needs to be closed.
        /// </summary>
        private void OnCloseCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Logging.FSLogInformation(
                Logger.General,
                "Closing window.");

            Close();
        }

        /// <summary>
        /// Called when the size of <see cref="BrailleAndTextViewerRootPanel"/> has changed.
        /// </summary>
        private void MainContent_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Rounding up keeps fractional heights from being cut short, e.g. 47.3 becomes 48, so
            // the reserved docked height is never smaller than the content.
            double newHeight = Math.Ceiling(e.NewSize.Height);

            Logging.FSLog(
                Logger.General,
                $"Main content resized: new height = {newHeight}");
            DockedWidthOrHeight = (int) newHeight;

            UpdateFusionRender();
        }

        private RenderSnapshot? TakeRenderSnapshot()
        {
            RenderSnapshot renderSnapshot = new RenderSnapshot();
            // Only top and bottom docking map to a WindowPosition; any other edge logs a warning
            // and yields no snapshot.
            switch (DockEdge)
            {
                case DockEdge.Top:
                    renderSnapshot.WindowPosition = WindowPosition.Top;
                    break;
                case DockEdge.Bottom:
                    renderSnapshot.WindowPosition = WindowPosition.Bottom;
                    break;
                default:
                    Logging.FSLogWarning(
                        Logger.General,
                        $"Unsupported WindowPosition: {DockEdge}");
                    return null;
            }

            // The root panel is rendered rather than the whole window, so the bitmap height
            // follows the content height.
            System.Windows.Media.Imaging.BitmapSource source = BitmapUtility.RenderElementToBitmap(BrailleAndTextViewerRootPanel);
            renderSnapshot.Height = source.PixelHeight;
            renderSnapshot.BitmapData = BitmapUtility.ConvertBitmapToByteArray(source);

            return renderSnapshot;
        }

        private void UpdateFusionRender()
        {
            if (m_fusionRenderer != null)
            {
                // Forces a layout pass so the snapshot reflects changes made just before, such as
                // a pan or new braille text.
                UpdateLayout();
                RenderSnapshot? snapshot = TakeRenderSnapshot();

                // A null snapshot from an unsupported edge, or one 25 px tall or less, is dropped
                // without logging.
                if (snapshot != null && snapshot.Height > MinimumValidWindowHeight)
                {
                    m_fusionRenderer.Render(snapshot);
                }
            }
        }
    }
}
