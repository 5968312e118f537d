/*
 * Maps the host programs' interop values to the viewer's own types and back. A value with no
 * counterpart becomes Unknown on the way in; on the way out, any position but Bottom becomes Top.
 */
using FusionInterface;

namespace BrailleAndTextViewer.Shared
{
    internal static class FusionTypeConverter
    {
        public static TextViewerTextSource ConvertTextSource(BTViewerTextSource textSource)
        {
            switch (textSource)
            {
                case BTViewerTextSource.BTVTS_Control:
                    return TextViewerTextSource.Control;
                case BTViewerTextSource.BTVTS_Cursor:
                    return TextViewerTextSource.Cursor;
                case BTViewerTextSource.BTVTS_Mouse:
                    return TextViewerTextSource.Mouse;
                default:
                    return TextViewerTextSource.Unknown;
            }
        }

        public static TextViewerPanDirection ConvertPanDirection(BTViewerPanDirection panDirection)
        {
            switch (panDirection)
            {
                case BTViewerPanDirection.BTVPD_Left:
                    return TextViewerPanDirection.Left;
                case BTViewerPanDirection.BTVPD_Right:
                    return TextViewerPanDirection.Right;
                default:
                    return TextViewerPanDirection.Unknown;
            }
        }

        public static BTViewerWindowPosition ConvertWindowPosition(WindowPosition windowPosition)
        {
            // As in WindowPositionToDockEdgeConverter, a position other than Bottom docks at the top.
            return windowPosition == WindowPosition.Bottom ? BTViewerWindowPosition.BTVWP_Bottom : BTViewerWindowPosition.BTVWP_Top;
        }
    }
}
