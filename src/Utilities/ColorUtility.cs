/*
 * Lightens or darkens a WPF color through the Windows shell function ColorAdjustLuma. The COLORREF
 * struct mirrors the native layout so the color can be marshalled by value.
 */
using System.Windows.Media;
using System.Runtime.InteropServices;
using FSLogging;

namespace BrailleAndTextViewer.Utilities
{
    public class ColorUtility
    {

        /// <summary>
        /// R, G and B overlay the low three bytes of Value. The explicit layout lets the struct be
        /// built from channels or from a packed integer.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 4)]
        private struct COLORREF
        {
            [FieldOffset(0)]
            public byte R;

            [FieldOffset(1)]
            public byte G;

            [FieldOffset(2)]
            public byte B;

            [FieldOffset(0)]
            public uint Value;

            public COLORREF(byte r, byte g, byte b)
            {
                Value = 0;
                R = r;
                G = g;
                B = b;
            }

            public COLORREF(uint value)
            {
                R = 0;
                G = 0;
                B = 0;
                // Masking keeps only the three color bytes, so the top byte is always zero.
                Value = value & 0xFFFFFF;
            }
        }

        [DllImport("shlwapi.dll")]
        private static extern COLORREF ColorAdjustLuma(COLORREF clrRGB, int n, [MarshalAs(UnmanagedType.Bool)] bool fScale);
        /// <summary>
        /// Positive percentages lighten and negative ones darken. The alpha channel is kept from
        /// the input. On any failure the error is logged and the original color comes back
        /// unchanged.
        /// </summary>
        public static Color AdjustLightness(Color color, int percent)
        {
            try
            {
                var colorAsRef = new COLORREF(color.R, color.G, color.B);

                // ColorAdjustLuma takes its amount in tenths of a percent, so 20 percent becomes
                // 200.
                var value = percent * 10;
                var result = ColorAdjustLuma(colorAsRef, value, true);

                return Color.FromArgb(color.A, result.R, result.G, result.B);
            }
            catch(Exception ex)
            {
				Logging.FSLogError(Logger.General, $"Failed to adjust lightness for color {color} by {percent} percent: {ex.Message}");

                return color;
            }
        }
    }
}
