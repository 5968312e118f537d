/*
 * Keeps a bindable copy of the viewer settings that IFusionSettingsService reports through change
 * events. The constructor subscribes one handler per event. Handlers for values with a valid range
 * drop bad input with a warning; otherwise each handler sets the matching property and logs it.
 * Braille layout and viewer-enable changes then ask INotifyViewers to invalidate content, and font
 * family and size changes ask it to invalidate size. Window position, monitor, colors and tracking
 * style notify only through their properties, and the field initializers supply every value until
 * its event arrives.
 */
using BrailleAndTextViewer.Models.FusionEvents;
using BrailleAndTextViewer.Shared;
using BrailleAndTextViewer.Services;
using FSLogging;
using System.Windows.Media;

namespace BrailleAndTextViewer.ViewModels
{
    internal class FusionSettings : ObservableObject
    {
        /// <summary>
        /// All viewer switches, including m_textViewerEnabled below, start false until the matching
        /// event arrives.
        /// </summary>
        private bool m_brailleViewerEnabled = false;
        private bool m_brailleDotsViewEnabled = false;
        private bool m_brailleStatusCellsEnabled = false;
        private bool m_brailleMultilineMode = false;
        private bool m_brailleTextViewEnabled = false;

        /// <summary>
        /// Defaults of 40 cells, 4 status cells and monitor 0 apply until the service reports
        /// values; the handlers accept zero but not negatives.
        /// </summary>
        private int m_brailleCellCount = 40;
        private int m_brailleStatusCellCount = 4;
        private int m_monitorId = 0;

        /// <summary>
        /// Target of the invalidation calls; assigned only in the constructor, after the event
        /// subscriptions.
        /// </summary>
        private INotifyViewers m_notifyViewers;

        /// <summary>
        /// Appearance defaults are black text on white in Segoe UI at 32 points.
        /// </summary>
        private Color m_backgroundColor = Colors.White;
        private Color m_fontColor = Colors.Black;
        private FontFamily m_fontFamily = new FontFamily("Segoe UI");
        private double m_fontSizeInPoints = 32.0;
        private Color m_highlightColor = Color.FromArgb(0xFF, 165, 216, 255); //arbitrary default color
        private Color m_highlightFontColor = Colors.Black;
        private bool m_textViewerEnabled = false;
        /// <summary>
        /// Unknown is only a starting value: the tracking style and window position handlers refuse
        /// Unknown, so once a real value arrives these cannot go back to Unknown through events.
        /// </summary>
        private TextViewerTrackingStyle m_textViewerTrackingStyle = TextViewerTrackingStyle.Unknown;
        private WindowPosition m_windowPosition = WindowPosition.Unknown;


        /// <summary>
        /// Subscribes one handler to each of the seventeen setting events and keeps notifyViewers
        /// for the handlers that trigger redraws. The class never unsubscribes, so the service's
        /// events keep a reference to this instance.
        /// </summary>
        public FusionSettings(IFusionSettingsService fusionSettingsService, INotifyViewers notifyViewers)
        {
            fusionSettingsService.WindowPositionChanged += OnWindowPositionChanged;
            fusionSettingsService.BackgroundColorChanged += OnBackgroundColorChanged;
            fusionSettingsService.BrailleCellCountChanged += OnBrailleCellCountChanged;
            fusionSettingsService.BrailleViewerEnabledChanged += OnBrailleViewerEnabledChanged;
            fusionSettingsService.BrailleDotsViewEnabledChanged += OnBrailleDotsViewEnabledChanged;
            fusionSettingsService.BrailleStatusCellCountChanged += OnBrailleStatusCellCountChanged;
            fusionSettingsService.BrailleStatusCellsEnabledChanged += OnBrailleStatusCellsEnabledChanged;
            fusionSettingsService.BrailleMultilineModeEnabledChanged += OnBrailleMultilineModeEnabledChanged;
            fusionSettingsService.BrailleTextViewEnabledChanged += OnBrailleTextViewEnabledChanged;
            fusionSettingsService.FontColorChanged += OnFontColorChanged;
            fusionSettingsService.FontFamilyChanged += OnFontFamilyChanged;
            fusionSettingsService.FontSizeChanged += OnFontSizeChanged;
            fusionSettingsService.HighlightColorChanged += OnHighlightColorChanged;
            fusionSettingsService.HighlightFontColorChanged += OnHighlightFontColorChanged;
            fusionSettingsService.MonitorChanged += OnMonitorChanged;
            fusionSettingsService.TextViewerEnabledChanged += OnTextViewerEnabledChanged;
            fusionSettingsService.TextViewerTrackingStyleChanged += OnTextViewerTrackingStyleChanged;

            m_notifyViewers = notifyViewers;
        }

        /// <summary>
        /// Each property stores through SetProperty, so bound views see a change when a handler
        /// assigns it.
        /// </summary>
        public WindowPosition WindowPosition
        {
            get => m_windowPosition;
            set => SetProperty(ref m_windowPosition, value);
        }

        public Color BackgroundColor
        {
            get => m_backgroundColor;
            set => SetProperty(ref m_backgroundColor, value);
        }

        public int BrailleCellCount
        {
            get => m_brailleCellCount;
            set => SetProperty(ref m_brailleCellCount, value);
        }

        public bool BrailleViewerEnabled
        {
            get => m_brailleViewerEnabled;
            set => SetProperty(ref m_brailleViewerEnabled, value);
        }

        public bool BrailleDotsViewEnabled
        {
            get => m_brailleDotsViewEnabled;
            set => SetProperty(ref m_brailleDotsViewEnabled, value);
        }

        public int BrailleStatusCellCount
        {
            get => m_brailleStatusCellCount;
            set => SetProperty(ref m_brailleStatusCellCount, value);
        }

        public bool BrailleStatusCellsEnabled
        {
            get => m_brailleStatusCellsEnabled;
            set => SetProperty(ref m_brailleStatusCellsEnabled, value);
        }

        public bool BrailleMultilineModeEnabled
        {
            get => m_brailleMultilineMode;
            set => SetProperty(ref m_brailleMultilineMode, value);
        }

        public bool BrailleTextViewEnabled
        {
            get => m_brailleTextViewEnabled;
            set => SetProperty(ref m_brailleTextViewEnabled, value);
        }

        public Color FontColor
        {
            get => m_fontColor;
            set => SetProperty(ref m_fontColor, value);
        }

        public FontFamily FontFamily
        {
            get => m_fontFamily;
            set => SetProperty(ref m_fontFamily, value);
        }

        public double FontSizeInPoints
        {
            get => m_fontSizeInPoints;
            set => SetProperty(ref m_fontSizeInPoints, value);
        }

        public int MonitorId
        {
            get => m_monitorId;
            set => SetProperty(ref m_monitorId, value);
        }

        public Color HighlightColor
        {
            get => m_highlightColor;
            set => SetProperty(ref m_highlightColor, value);
        }

        public Color HighlightFontColor
        {
            get => m_highlightFontColor;
            set => SetProperty(ref m_highlightFontColor, value);
        }

        public bool TextViewerEnabled
        {
            get => m_textViewerEnabled;
            set => SetProperty(ref m_textViewerEnabled, value);
        }

        public TextViewerTrackingStyle TextViewerTrackingStyle
        {
            get => m_textViewerTrackingStyle;
            set => SetProperty(ref m_textViewerTrackingStyle, value);
        }

        /// <summary>
        /// Unknown is refused with a warning and the current position stays; any other value is
        /// stored and logged, with no viewer invalidation.
        /// </summary>
        private void OnWindowPositionChanged(object sender, WindowPositionChangedArgs e)
        {
            if (e.WindowPosition == WindowPosition.Unknown)
            {
                Logging.FSLogWarning(Logger.FusionSettings, $"Ignoring invalid WindowPosition: {e.WindowPosition}");
                return;
            }

            WindowPosition = e.WindowPosition;
            Logging.FSLog(Logger.FusionSettings, $"Set WindowPosition: {WindowPosition}");
        }

        /// <summary>
        /// Any exception raised while assigning the color is logged as an error instead of escaping
        /// into the service's event call; no viewer invalidation follows.
        /// </summary>
        private void OnBackgroundColorChanged(object sender, BackgroundColorChangedArgs e)
        {
            try
            {
                BackgroundColor = e.Color;
                Logging.FSLog(Logger.FusionSettings, $"Set BackgroundColor: {BackgroundColor}");
            }
            catch (System.Exception ex)
            {
                Logging.FSLogError(Logger.FusionSettings, $"Failed to parse BackgroundColor {e.Color}: {ex.Message}");
            }
        }

        /// <summary>
        /// A negative count such as -1 is logged and ignored; zero and positive counts are stored
        /// and logged, then viewer content is invalidated.
        /// </summary>
        private void OnBrailleCellCountChanged(object sender, BrailleCellCountChangedArgs e)
        {
            if (e.CellCount < 0)
            {
                Logging.FSLogWarning(Logger.FusionSettings, $"Ignoring invalid BrailleCellCount: {e.CellCount}");
                return;
            }

            BrailleCellCount = e.CellCount;
            Logging.FSLog(Logger.FusionSettings, $"Set BrailleCellCount: {BrailleCellCount}");
            // Called after the store, so BrailleCellCount already returns the new count when the
            // viewers are told.
            m_notifyViewers.InvalidateContent();
        }

        /// <summary>
        /// Any flag value is accepted, and content is invalidated on every event, even one that
        /// repeats the current value.
        /// </summary>
        private void OnBrailleViewerEnabledChanged(object sender, BrailleViewerEnabledChangedArgs e)
        {
            BrailleViewerEnabled = e.Enabled;
            Logging.FSLog(Logger.FusionSettings, $"Set BrailleViewerEnabled: {BrailleViewerEnabled}");
            m_notifyViewers.InvalidateContent();
        }

        /// <summary>
        /// Same pattern as the viewer switch: store, log, then invalidate content.
        /// </summary>
        private void OnBrailleDotsViewEnabledChanged(object sender, BrailleDotsViewEnabledChangedArgs e)
        {
            BrailleDotsViewEnabled = e.Enabled;
            Logging.FSLog(Logger.FusionSettings, $"Set BrailleDotsViewEnabled: {BrailleDotsViewEnabled}");
            m_notifyViewers.InvalidateContent();
        }

        /// <summary>
        /// Rejects negatives like the main cell count; zero status cells is stored and still
        /// triggers a content invalidation.
        /// </summary>
        private void OnBrailleStatusCellCountChanged(object sender, BrailleStatusCellCountChangedArgs e)
        {
            if (e.StatusCellCount < 0)
            {
                Logging.FSLogWarning(Logger.FusionSettings, $"Ignoring invalid BrailleStatusCellCount: {e.StatusCellCount}");
                return;
            }

            BrailleStatusCellCount = e.StatusCellCount;
            Logging.FSLog(Logger.FusionSettings, $"Set BrailleStatusCellCount: {BrailleStatusCellCount}");
            m_notifyViewers.InvalidateContent();
        }

        /// <summary>
        /// Stores the flag and invalidates content whatever the value.
        /// </summary>
        private void OnBrailleStatusCellsEnabledChanged(object sender, BrailleStatusCellsEnabledChangedArgs e)
        {
            BrailleStatusCellsEnabled = e.Enabled;
            Logging.FSLog(Logger.FusionSettings, $"Set BrailleStatusCellsEnabled: {BrailleStatusCellsEnabled}");
            m_notifyViewers.InvalidateContent();
        }

        /// <summary>
        /// Stores the flag and invalidates content whatever the value.
        /// </summary>
        private void OnBrailleMultilineModeEnabledChanged(object sender, BrailleMultilineModeEnabledChangedArgs e)
        {
            BrailleMultilineModeEnabled = e.Enabled;
            Logging.FSLog(Logger.FusionSettings, $"Set BrailleMultilineModeEnabled: {BrailleMultilineModeEnabled}");
            m_notifyViewers.InvalidateContent();
        }

        /// <summary>
        /// Stores the flag and invalidates content whatever the value.
        /// </summary>
        private void OnBrailleTextViewEnabledChanged(object sender, BrailleTextViewEnabledChangedArgs e)
        {
            BrailleTextViewEnabled = e.Enabled;
            Logging.FSLog(Logger.FusionSettings, $"Set BrailleTextViewEnabled: {BrailleTextViewEnabled}");
            m_notifyViewers.InvalidateContent();
        }

        /// <summary>
        /// Errors while assigning are logged; a font color change does not invalidate the viewers.
        /// </summary>
        private void OnFontColorChanged(object sender, FontColorChangedArgs e)
        {
            try
            {
                FontColor = e.Color;
                Logging.FSLog(Logger.FusionSettings, $"Set FontColor: {FontColor}");
            }
            catch (System.Exception ex)
            {
                Logging.FSLogError(Logger.FusionSettings, $"Failed to parse FontColor {e.Color}: {ex.Message}");
            }
        }

        /// <summary>
        /// Null or empty names are ignored with a warning. When the FontFamily constructor throws,
        /// the error is logged and the previous family is kept. InvalidateSize runs after the try
        /// block in both outcomes, and a successful change is not logged.
        /// </summary>
        private void OnFontFamilyChanged(object sender, FontFamilyChangedArgs e)
        {
            if (string.IsNullOrEmpty(e.FontFamily))
            {
                Logging.FSLogWarning(Logger.FusionSettings, "Ignoring invalid FontFamily.");
                return;
            }

            try
            {
                FontFamily = new FontFamily(e.FontFamily);
            }
            catch (System.Exception ex)
            {
                Logging.FSLogError(Logger.FusionSettings, $"Failed to parse FontFamily {e.FontFamily}: {ex.Message}");
            }

            m_notifyViewers.InvalidateSize();
        }

        /// <summary>
        /// Negative sizes are ignored, while zero passes the check; accepted sizes invalidate size
        /// rather than content, as font family does.
        /// </summary>
        private void OnFontSizeChanged(object sender, FontSizeChangedArgs e)
        {
            if (e.SizeInPoints < 0)
            {
                Logging.FSLogWarning(Logger.FusionSettings, $"Ignoring invalid FontSizeInPoints: {e.SizeInPoints}");
                return;
            }

            FontSizeInPoints = e.SizeInPoints;
            Logging.FSLog(Logger.FusionSettings, $"Set FontSizeInPoints: {FontSizeInPoints}");
            m_notifyViewers.InvalidateSize();
        }

        /// <summary>
        /// Unlike the background and font color handlers, this one logs only on failure.
        /// </summary>
        private void OnHighlightColorChanged(object sender, HighlightColorChangedArgs e)
        {
            try
            {
                HighlightColor = e.Color;
            }
            catch (System.Exception ex)
            {
                Logging.FSLogError(Logger.FusionSettings, $"Failed to parse HighlightColor {e.Color}: {ex.Message}");
            }
        }

        /// <summary>
        /// Same as the highlight color handler: assignment errors are logged, success is silent,
        /// and the viewers are not invalidated.
        /// </summary>
        private void OnHighlightFontColorChanged(object sender, HighlightFontColorChangedArgs e)
        {
            try
            {
                HighlightFontColor = e.Color;
            }
            catch (System.Exception ex)
            {
                Logging.FSLogError(Logger.FusionSettings, $"Failed to parse HighlightFontColor {e.Color}: {ex.Message}");
            }
        }

        /// <summary>
        /// Negative ids are refused; 0, the default, and any positive id are stored without
        /// invalidating the viewers.
        /// </summary>
        private void OnMonitorChanged(object sender, MonitorChangedArgs e)
        {
            if (e.MonitorId < 0)
            {
                Logging.FSLogWarning(Logger.FusionSettings, $"Ignoring invalid MonitorId: {e.MonitorId}");
                return;
            }

            MonitorId = e.MonitorId;
            Logging.FSLog(Logger.FusionSettings, $"Set MonitorId: {MonitorId}");
        }

        /// <summary>
        /// Turning the text viewer on or off invalidates content, like the braille switches.
        /// </summary>
        private void OnTextViewerEnabledChanged(object sender, TextViewerEnabledChangedArgs e)
        {
            TextViewerEnabled = e.Enabled;
            Logging.FSLog(Logger.FusionSettings, $"Set TextViewerEnabled: {TextViewerEnabled}");
            m_notifyViewers.InvalidateContent();
        }

        /// <summary>
        /// Unknown is refused, as in the window position handler; other styles are stored and
        /// logged without invalidation.
        /// </summary>
        private void OnTextViewerTrackingStyleChanged(object sender, TextViewerTrackingStyleChangedArgs e)
        {
            if (e.TrackingStyle == TextViewerTrackingStyle.Unknown)
            {
                Logging.FSLogWarning(Logger.FusionSettings, $"Ignoring invalid TextViewerTrackingStyle: {e.TrackingStyle}");
                return;
            }

            TextViewerTrackingStyle = e.TrackingStyle;
            Logging.FSLog(Logger.FusionSettings, $"Set TextViewerTrackingStyle: {TextViewerTrackingStyle}");
        }
    }
}
