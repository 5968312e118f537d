/*
 * Hands on each change to the viewer's settings that the screen reader sends.
 */
using BrailleAndTextViewer.Models.FusionEvents;

namespace BrailleAndTextViewer.Services
{
    /// <summary>
    /// Each event hands one setting's new value in its own args type, through the property named
    /// for that value. The events are nullable, so raising one with no subscribers has to be
    /// guarded.
    /// </summary>
    internal interface IFusionSettingsService
    {
        /// <summary>
        /// The value may be Unknown; FusionTypeConverter turns anything but Bottom into Top when
        /// the position is sent back.
        /// </summary>
        event EventHandler<WindowPositionChangedArgs>? WindowPositionChanged;
        event EventHandler<BackgroundColorChangedArgs>? BackgroundColorChanged;
        event EventHandler<BrailleCellCountChangedArgs>? BrailleCellCountChanged;
        event EventHandler<BrailleViewerEnabledChangedArgs>? BrailleViewerEnabledChanged;
        event EventHandler<BrailleDotsViewEnabledChangedArgs>? BrailleDotsViewEnabledChanged;
        event EventHandler<BrailleStatusCellCountChangedArgs>? BrailleStatusCellCountChanged;
        event EventHandler<BrailleStatusCellsEnabledChangedArgs>? BrailleStatusCellsEnabledChanged;
        event EventHandler<BrailleMultilineModeEnabledChangedArgs>? BrailleMultilineModeEnabledChanged;
        event EventHandler<BrailleTextViewEnabledChangedArgs>? BrailleTextViewEnabledChanged;
        event EventHandler<FontColorChangedArgs>? FontColorChanged;
        event EventHandler<FontFamilyChangedArgs>? FontFamilyChanged;
        event EventHandler<FontSizeChangedArgs>? FontSizeChanged;
        event EventHandler<HighlightColorChangedArgs>? HighlightColorChanged;
        event EventHandler<HighlightFontColorChangedArgs>? HighlightFontColorChanged;
        /// <summary>
        /// MonitorId is a zero-based index; MonitorIdToMonitorInfoConverter turns such an index
        /// into a monitor and falls back to the primary one when it is out of range.
        /// </summary>
        event EventHandler<MonitorChangedArgs>? MonitorChanged;
        event EventHandler<TextViewerEnabledChangedArgs>? TextViewerEnabledChanged;
        /// <summary>
        /// The style may be Unknown as well as AutoAdvance or Center.
        /// </summary>
        event EventHandler<TextViewerTrackingStyleChangedArgs>? TextViewerTrackingStyleChanged;
    }
}
