/*
 * Renders a WPF element into a bitmap at the element's own DPI, and encodes a bitmap as BMP bytes.
 */
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BrailleAndTextViewer.Utilities
{
    internal static class BitmapUtility
    {
        public static BitmapSource RenderElementToBitmap(FrameworkElement source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            DpiScale dpi = VisualTreeHelper.GetDpi(source);
            Rect sourceBounds = VisualTreeHelper.GetDescendantBounds(source);
            // Pixel size is the layout size times the DPI scale, rounded away from zero. Example:
            // 200.5 wide at scale 1.5 is 300.75, which becomes 301 pixels.
            var width = Convert.ToInt32(Math.Round(source.ActualWidth * dpi.DpiScaleX, MidpointRounding.AwayFromZero));
            var height = Convert.ToInt32(Math.Round(source.ActualHeight * dpi.DpiScaleY, MidpointRounding.AwayFromZero));
            // Passing the element's pixels-per-inch lets RenderTargetBitmap map device-independent
            // units onto the enlarged pixel grid. Pbgra32 keeps transparency.
            RenderTargetBitmap renderTarget = new(width, height, dpi.PixelsPerInchX, dpi.PixelsPerInchY, PixelFormats.Pbgra32);

            DrawingVisual drawingVisual = new();
            using (DrawingContext drawingContext = drawingVisual.RenderOpen())
            {
                VisualBrush sourceBrush = new(source);
                drawingContext.DrawRectangle(sourceBrush, null, new Rect(new Point(), sourceBounds.Size));
            }

            renderTarget.Render(drawingVisual);
            return renderTarget;
        }

        /// <summary>
        /// Encodes a single frame with the BMP encoder and returns the whole encoded file as bytes.
        /// </summary>
        public static byte[] ConvertBitmapToByteArray(BitmapSource bitmapSource)
        {
            MemoryStream stream = new();
            BmpBitmapEncoder encoder = new();
            encoder.Frames.Add(BitmapFrame.Create(bitmapSource));
            encoder.Save(stream);
            return stream.ToArray();
        }
    }
}
