/*
 * Turns callbacks from an external connection into typed events and hands every event to an
 * injected dispatch service instead of invoking handlers directly. Braille callbacks are reshaped
 * into two-row form: null cursor arrays become empty lists, text is split on newlines, and dot
 * patterns over 41 cells are halved. Settings callbacks map numeric codes to enums, nonzero ints
 * to booleans and RGB uints to WPF colors. Start launches a worker thread that connects, registers
 * this object as the notification callback, then checks the connection every 3000 ms until Stop
 * signals it. Connection failures raise ShutdownRequested.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Media;
using BrailleAndTextViewer.Models.FusionEvents;
using BrailleAndTextViewer.Services;
using BrailleAndTextViewer.Shared;
using FSLogging;
using FusionInterface;
using PanDirection = BrailleAndTextViewer.Shared.TextViewerPanDirection;

namespace BrailleAndTextViewer.Models;

/// <summary>
/// One instance plays every role: it is the notification target registered with the connection, the
/// source of all settings and message events, and the target of explicit monitor triggers.
/// </summary>
internal class FusionCommunicator : IFusionMessageService, IFusionSettingsService, IBrailleAndTextViewerNotification, IBrailleAndTextViewerNotification2, IFusionSettingsEventTrigger
{
    #region Constants

    /// <summary>
    /// Milliseconds Stop waits for the worker thread to finish before it logs and gives up.
    /// </summary>
    private const int CommunicatorThreadTimeout = 3000;
    /// <summary>
    /// Period in milliseconds of the timer that wakes the worker thread to check the connection.
    /// </summary>
    private const int JAWSAliveCheckInterval = 3000;

    #endregion

    #region Variables

    /// <summary>
    /// Every event is raised through this service's BeginInvoke, so handlers run wherever it
    /// dispatches to, not on the calling thread.
    /// </summary>
    private readonly IDispatchService m_dispatcher;
    /// <summary>
    /// Created but not started in the constructor. Start starts it; Thread.Start on a thread that
    /// has already been started throws, and Start catches and logs that.
    /// </summary>
    private readonly Thread m_communicatorThread;
    /// <summary>
    /// Only read by OnMonitorChanged, where Hidden drops monitor changes that come in by callback.
    /// </summary>
    private readonly DisplayMode m_displayMode;
    /// <summary>
    /// Manual reset, so once Stop sets it, it stays signaled and the worker loop sees it on its
    /// next wait. Protected so overrides of the thread procedure can wait on it.
    /// </summary>
    protected readonly ManualResetEvent m_communicatorStopEvent = new(false);

    #endregion

    #region Events

    // IFusionSettingsService events

    public event EventHandler<WindowPositionChangedArgs>? WindowPositionChanged;
    public event EventHandler<BackgroundColorChangedArgs>? BackgroundColorChanged;
    public event EventHandler<BrailleCellCountChangedArgs>? BrailleCellCountChanged;
    public event EventHandler<BrailleViewerEnabledChangedArgs>? BrailleViewerEnabledChanged;
    public event EventHandler<BrailleDotsViewEnabledChangedArgs>? BrailleDotsViewEnabledChanged;
    public event EventHandler<BrailleMessageReceivedArgs>? BrailleMessageReceived;
    public event EventHandler<BrailleStatusMessageReceivedArgs>? BrailleStatusMessageReceived;
    public event EventHandler<BrailleStatusCellCountChangedArgs>? BrailleStatusCellCountChanged;
    public event EventHandler<BrailleStatusCellsEnabledChangedArgs>? BrailleStatusCellsEnabledChanged;
    public event EventHandler<BrailleMultilineModeEnabledChangedArgs>? BrailleMultilineModeEnabledChanged;
    public event EventHandler<BrailleTextViewEnabledChangedArgs>? BrailleTextViewEnabledChanged;
    public event EventHandler<FontColorChangedArgs>? FontColorChanged;
    public event EventHandler<FontFamilyChangedArgs>? FontFamilyChanged;
    public event EventHandler<FontSizeChangedArgs>? FontSizeChanged;
    public event EventHandler<HighlightColorChangedArgs>? HighlightColorChanged;
    public event EventHandler<HighlightFontColorChangedArgs>? HighlightFontColorChanged;
    public event EventHandler<MonitorChangedArgs>? MonitorChanged;
    public event EventHandler<TextViewerEnabledChangedArgs>? TextViewerEnabledChanged;
    public event EventHandler<TextViewerTrackingStyleChangedArgs>? TextViewerTrackingStyleChanged;

    // IFusionMessageService events

    public event EventHandler<TextViewerMessageReceivedArgs>? TextViewerMessageReceived;
    public event EventHandler<TextViewerPanMessageReceivedArgs>? TextViewerPanMessageReceived;

    // Notification event

    public event Action? ShutdownRequested;

    #endregion

    #region Event handler interfaces

    /// <summary>
    /// Null cursor arrays become empty lists. The text and dot patterns are each normalised to two
    /// rows. Example: text "ab" with 4 dot bytes gives Text ["ab", ""] and DotPatterns [[4 bytes],
    /// []].
    /// </summary>
    public virtual void OnBrailleMessage(string text, int[] textCursorOffsets, byte[] dotPatterns, int[] brailleCursorOffsets)
    {
        var message = new FusionBrailleMessage
        {
            TextCursorOffsets = textCursorOffsets == null ? new List<int>() : new List<int>(textCursorOffsets),
            BrailleCursorOffsets = brailleCursorOffsets == null ? new List<int>() : new List<int>(brailleCursorOffsets),
            Text = SplitText(text),
            DotPatterns = SplitDotPatterns(dotPatterns),
        };

        RaiseBrailleMessageReceived(new BrailleMessageReceivedArgs(message));
    }

    /// <summary>
    /// Always returns exactly two rows. Up to 41 bytes go in the first row with an empty second
    /// row. Longer input is cut at Length / 2 with integer division, so 80 bytes give 40 and 40,
    /// and 81 give 40 and 41, since Skip keeps the odd byte.
    /// </summary>
    private List<List<byte>> SplitDotPatterns(byte[] dotPatterns)
    {
        // If 41 cells or less, don't split the dot patterns.
        if (dotPatterns.Length <= 41)
        {
            return new List<List<byte>>()
            {
                dotPatterns.ToList(),
                new List<byte>()
            };
        }

        // 80 cell brailleviewer.  Break into two lines.
        var dotPatternsDisplay = new List<List<byte>>();
        dotPatternsDisplay.Add(new List<byte>());
        dotPatternsDisplay.Add(new List<byte>());

        // Take and Skip use the same midpoint, so together the rows hold every byte once and in
        // order.
        dotPatternsDisplay[0] = dotPatterns.Take(dotPatterns.Length / 2).ToList();
        dotPatternsDisplay[1] = dotPatterns.Skip(dotPatterns.Length / 2).ToList();

        return dotPatternsDisplay;
    }

    /// <summary>
    /// Cases traced: "" gives an empty list; "abc" gives ["abc", ""], matching the two rows of
    /// SplitDotPatterns; "a\nb" gives ["a", "b"]; "a\n" gives ["a", ""]; "a\nb\nc" gives three
    /// entries.
    /// </summary>
    private List<string> SplitText(string text)
    {
        // The new FocusAlert can generate multiline text. This will become a FusionBrailleMessage
        // when received by the viewer. FusionBrailleMessage.Text is a List<string>. It is important
        // that the number of lines of text (splitting on "\n") match the number of lines of dot
        // patterns.

        // This check prevents an empty string from being converted to a list of one empty string,
        // so that messages that have only dot patterns and no text get the correct number of lines
        // of text.
        if (!text.Contains("\n") && text.Length != 0)
        {
            return new List<string> { text, string.Empty };
        }

        if (text.Length != 0)
        {
            // StringSplitOptions.None keeps empty pieces, so a trailing or doubled newline still
            // counts as a line.
            return text.Split(new char[] { '\n' }, StringSplitOptions.None).ToList();
        }

        // Empty text yields zero lines, not one empty line.
        return new List<string>();

    }

    /// <summary>
    /// Null text becomes an empty string and null dots an empty list. The bytes are copied into a
    /// new list, not split into rows.
    /// </summary>
    public virtual void OnBrailleStatusMessage(string text, byte[]? dotPatterns)
    {
        var message = new FusionBrailleStatusMessage
        {
            Text = text ?? string.Empty,
            DotPatterns = dotPatterns == null ? new List<byte>() : new List<byte>(dotPatterns)
        };
        RaiseBrailleStatusMessageReceived(new BrailleStatusMessageReceivedArgs(message));
    }

    /// <summary>
    /// A nonzero sayAll becomes true. Text and offsets pass through unchanged. The text source goes
    /// through FusionTypeConverter.
    /// </summary>
    public virtual void OnTextViewerMessage(string text, int currentWordStart, int currentWordEnd, int currentPosition, BTViewerTextSource textSource, int sayAll)
    {
        FusionTextViewerMessage textMessage = new FusionTextViewerMessage
        {
            Text = text,
            CurrentWordStart = currentWordStart,
            CurrentWordEnd = currentWordEnd,
            CurrentPosition = currentPosition,
            TextSource = FusionTypeConverter.ConvertTextSource(textSource),
            IsSayAll = Convert.ToBoolean(sayAll)
        };
        RaiseTextViewerMessageReceived(new TextViewerMessageReceivedArgs(textMessage));
    }
    /// <summary>
    /// A direction that converts to Unknown is logged and dropped, so subscribers never see an
    /// Unknown pan.
    /// </summary>
    public virtual void OnPanTextViewer(BTViewerPanDirection panDirection)
    {
        PanDirection direction = FusionTypeConverter.ConvertPanDirection(panDirection);
        if (direction == PanDirection.Unknown)
        {
            Logging.FSLogError(Logger.FusionCommunication, "Text Viewer skipped pan direction message with unknown pan direction argument.");
            return;
        }
        RaiseTextViewerPanMessageReceived(new TextViewerPanMessageReceivedArgs(direction));
    }

    #endregion

    #region FusionNotificationCallback.cs interfaces.

    /// <summary>
    /// Forwards with multiline mode off, so callers of this overload always get
    /// BrailleMultilineModeEnabledChanged(false).
    /// </summary>
    public virtual void OnSettingsChanged(ref BTViewerPrimitiveSettings primitiveSettings, string textFontName)
    {
        OnSettingsChanged(ref primitiveSettings, textFontName, 0);
    }

    /// <summary>
    /// Pushes a full snapshot: one event per setting, each queued separately through the
    /// dispatcher. Unlike OnMonitorChanged, it raises MonitorChanged whatever the display mode.
    /// </summary>
    public virtual void OnSettingsChanged(ref BTViewerPrimitiveSettings primitiveSettings, string textFontName, int multilineModeEnabled)
    {
        // All four colors go through ConvertRGBUINT, so an unparsable value arrives as black
        // rather than failing the whole update.
        RaiseBackgroundColorChanged(new BackgroundColorChangedArgs(ConvertRGBUINT(primitiveSettings.m_textBackgroundColor)));
        RaiseBrailleCellCountChanged(new BrailleCellCountChangedArgs(primitiveSettings.m_brailleCellCount));
        RaiseFontColorChanged(new FontColorChangedArgs(ConvertRGBUINT(primitiveSettings.m_textColor)));
        RaiseFontFamilyChanged(new FontFamilyChangedArgs(textFontName));
        RaiseFontSizeChanged(new FontSizeChangedArgs(primitiveSettings.m_textSize));
        RaiseHighlightColorChanged(new HighlightColorChangedArgs(ConvertRGBUINT(primitiveSettings.m_textHighlightColor)));
        RaiseHighlightFontColorChanged(new HighlightFontColorChangedArgs(ConvertRGBUINT(primitiveSettings.m_highlightedTextColor)));
        RaiseMonitorChanged(new MonitorChangedArgs(primitiveSettings.m_monitor));
        RaiseBrailleDotsViewEnabledChanged(new BrailleDotsViewEnabledChangedArgs(primitiveSettings.m_enableBrailleDotsView != 0));
        RaiseBrailleStatusCellsEnabledChanged(new BrailleStatusCellsEnabledChangedArgs(primitiveSettings.m_enableBrailleStatusCells != 0));
        RaiseBrailleMultilineModeEnabledChanged(new BrailleMultilineModeEnabledChangedArgs(multilineModeEnabled != 0));
        RaiseBrailleTextViewEnabledChanged(new BrailleTextViewEnabledChangedArgs(primitiveSettings.m_enableBrailleTextView != 0));

        // 0 maps to Top and 1 to Bottom. Any other code still raises the event, with Unknown; for
        // example 2 gives Unknown.
        var windowPosition = WindowPosition.Unknown;
        if (primitiveSettings.m_windowPosition == 0)
        {
            windowPosition = WindowPosition.Top;
        }
        else if (primitiveSettings.m_windowPosition == 1)
        {
            windowPosition = WindowPosition.Bottom;
        }
        RaiseWindowPositionChanged(new WindowPositionChangedArgs(windowPosition));

        // Same scheme: 0 is AutoAdvance, 1 is Center, anything else Unknown, and the event is
        // raised either way.
        var trackingStyle = TextViewerTrackingStyle.Unknown;
        if (primitiveSettings.m_trackingStyle == 0)
        {
            trackingStyle = TextViewerTrackingStyle.AutoAdvance;
        }
        else if (primitiveSettings.m_trackingStyle == 1)
        {
            trackingStyle = TextViewerTrackingStyle.Center;
        }
        RaiseTextViewerTrackingStyleChanged(new TextViewerTrackingStyleChangedArgs(trackingStyle));

        RaiseBrailleViewerEnabledChanged(new BrailleViewerEnabledChangedArgs(primitiveSettings.m_enableBrailleViewer != 0));
        RaiseTextViewerEnabledChanged(new TextViewerEnabledChangedArgs(primitiveSettings.m_enableTextViewer != 0));
    }

    /// <summary>
    /// Uses the same 0/1 mapping as the full settings update. Out-of-range codes are sent on as
    /// Unknown, not ignored.
    /// </summary>
    public virtual void OnWindowPositionChanged(int windowPosition)
    {
        var position = WindowPosition.Unknown;
        if (windowPosition == 0)
        {
            position = WindowPosition.Top;
        }
        else if (windowPosition == 1)
        {
            position = WindowPosition.Bottom;
        }
        RaiseWindowPositionChanged(new WindowPositionChangedArgs(position));
    }

    /// <summary>
    /// In Hidden mode this callback is dropped. The explicit TriggerMonitorChanged path does not
    /// check the mode.
    /// </summary>
    public virtual void OnMonitorChanged(int monitorId)
    {
        if (m_displayMode != DisplayMode.Hidden)
        {
            RaiseMonitorChanged(new MonitorChangedArgs(monitorId));
        }
    }

    public virtual void OnTextSizeChanged(int size)
    {
        RaiseFontSizeChanged(new FontSizeChangedArgs(size));
    }

    public virtual void OnTextFontChanged(string fontName)
    {
        RaiseFontFamilyChanged(new FontFamilyChangedArgs(fontName));
    }

    /// <summary>
    /// Like the other color callbacks, this converts with ConvertRGBUINT, falling back to black on
    /// failure.
    /// </summary>
    public virtual void OnTextColorChanged(uint color)
    {
        RaiseFontColorChanged(new FontColorChangedArgs(ConvertRGBUINT(color)));
    }

    public virtual void OnTextBackgroundColorChanged(uint color)
    {
        RaiseBackgroundColorChanged(new BackgroundColorChangedArgs(ConvertRGBUINT(color)));
    }

    public virtual void OnTextHighlightColorChanged(uint color)
    {
        RaiseHighlightColorChanged(new HighlightColorChangedArgs(ConvertRGBUINT(color)));
    }

    public virtual void OnHighlightedTextColorChanged(uint color)
    {
        RaiseHighlightFontColorChanged(new HighlightFontColorChangedArgs(ConvertRGBUINT(color)));
    }

    /// <summary>
    /// Enable flags here and below are ints: zero means false and any other value true, so both 1
    /// and -1 enable.
    /// </summary>
    public virtual void OnBrailleDotsViewEnabledChanged(int enable)
    {
        RaiseBrailleDotsViewEnabledChanged(new BrailleDotsViewEnabledChangedArgs(enable != 0));
    }

    public virtual void OnBrailleTextViewEnabledChanged(int enable)
    {
        RaiseBrailleTextViewEnabledChanged(new BrailleTextViewEnabledChangedArgs(enable != 0));
    }
    public virtual void OnBrailleStatusCellsEnabledChanged(int enable)
    {
        RaiseBrailleStatusCellsEnabledChanged(new BrailleStatusCellsEnabledChangedArgs(enable != 0));
    }
    public virtual void OnBrailleMultilineModeEnabledChanged(int enable)
    {
        RaiseBrailleMultilineModeEnabledChanged(new BrailleMultilineModeEnabledChangedArgs(enable != 0));
    }

    public virtual void OnBrailleCellCountChanged(int cellCount)
    {
        RaiseBrailleCellCountChanged(new BrailleCellCountChangedArgs(cellCount));
    }

    public virtual void OnTextViewerEnabledChanged(int enable)
    {
        RaiseTextViewerEnabledChanged(new TextViewerEnabledChangedArgs(enable != 0));
    }

    /// <summary>
    /// Same 0/1 mapping as OnSettingsChanged; unknown codes are raised as Unknown.
    /// </summary>
    public virtual void OnTextViewerTrackingStyleChanged(int trackingStyle)
    {
        var style = TextViewerTrackingStyle.Unknown;
        if (trackingStyle == 0)
        {
            style = TextViewerTrackingStyle.AutoAdvance;
        }
        else if (trackingStyle == 1)
        {
            style = TextViewerTrackingStyle.Center;
        }
        RaiseTextViewerTrackingStyleChanged(new TextViewerTrackingStyleChangedArgs(style));
    }

    public virtual void OnBrailleViewerEnabledChanged(int enable)
    {
        RaiseBrailleViewerEnabledChanged(new BrailleViewerEnabledChangedArgs(enable != 0));
    }

    /// <summary>
    /// Uses the same path as connection failures, so subscribers cannot tell an exit request from a
    /// lost connection.
    /// </summary>
    public virtual void OnExitMessage()
    {
        RaiseShutdown();
    }

    #endregion

    #region IFusionSettingsEventTrigger Interfaces

    /// <summary>
    /// Raises MonitorChanged directly, bypassing the Hidden display mode check in OnMonitorChanged.
    /// </summary>
    void IFusionSettingsEventTrigger.TriggerMonitorChanged(int monitor)
    {
        RaiseMonitorChanged(new MonitorChangedArgs(monitor));
    }

    #endregion

    #region IFusionMessageService Interfaces
    /// <summary>
    /// Seeds both viewers with empty content: a text message with empty text and Control source,
    /// then a braille message whose lists are all empty. That is zero lines, unlike SplitText's two
    /// rows for non-empty text.
    /// </summary>
    public void GenerateInitialMessage()
    {
        FusionTextViewerMessage textMessage = new FusionTextViewerMessage
        {
            Text = "",
            TextSource = TextViewerTextSource.Control
        };
        RaiseTextViewerMessageReceived(new TextViewerMessageReceivedArgs(textMessage));
        FusionBrailleMessage brailleMessage = new FusionBrailleMessage
        {
            Text = new List<string>(),
            TextCursorOffsets = new List<int>(),
            DotPatterns = new List<List<byte>>(),
            BrailleCursorOffsets = new List<int>()
        };
        RaiseBrailleMessageReceived(new BrailleMessageReceivedArgs(brailleMessage));
    }
    #endregion

    #region IFusionSettingsService Interfaces

    /// <summary>
    /// Errors are logged, not rethrown, so a failed or repeated start leaves the caller unaware and
    /// no events arrive.
    /// </summary>
    public void Start()
    {
        Logging.FSLog(Logger.FusionCommunication, "Starting worker thread...");
        try
        {
            m_communicatorThread.Start();
        }
        catch (Exception ex)
        {
            Logging.FSLogError(Logger.FusionCommunication, "Failed to start worker thread: " + ex.Message);
        }
    }

    /// <summary>
    /// Sets the stop event, then waits up to CommunicatorThreadTimeout. On timeout it only logs and
    /// returns while the thread may still run. If Start never ran, Join throws
    /// ThreadStateException, which is caught and logged. A normal stop raises no ShutdownRequested.
    /// </summary>
    public void Stop()
    {
        Logging.FSLog(Logger.FusionCommunication, "Stopping worker thread...");
        try
        {
            m_communicatorStopEvent.Set();
            if (!m_communicatorThread.Join(CommunicatorThreadTimeout))
            {
                Logging.FSLog(Logger.FusionCommunication, $"Worker thread failed to join before timeout of {CommunicatorThreadTimeout}ms.");
            }
        }
        catch (Exception ex)
        {
            Logging.FSLogError(Logger.FusionCommunication, "Failed to stop worker thread: " + ex.Message);
        }
    }

    /// <summary>
    /// Only a null dispatcher is rejected, since every event needs it. The thread is built here so
    /// Start and Stop share one instance.
    /// </summary>
    public FusionCommunicator(IDispatchService dispatcher, DisplayMode displayMode)
    {
        m_dispatcher = dispatcher ?? throw new ArgumentNullException(nameof(dispatcher));
        m_displayMode = displayMode;
        m_communicatorThread = new Thread(CommunicatorThreadProc)
        {
            Name = "FusionCommunicator"
        };
    }

    /// <summary>
    /// Runs on the worker thread: connect, register callbacks, then loop until the connection dies,
    /// Stop is signaled or an exception occurs. Only connect, registration and liveness failures
    /// raise ShutdownRequested.
    /// </summary>
    protected virtual void CommunicatorThreadProc()
    {
        Logging.FSLogInformation(Logger.FusionCommunication, "FusionCommunicator thread started.");
        // The using block disposes the connection on every exit path, including the early returns
        // and the catch below.
        using (JAWSConnection connection = new JAWSConnection())
        {
            if (!connection.Connect())
            {
                Logging.FSLogError(Logger.FusionCommunication, "No JAWS connection. Stopping thread...");
                RaiseShutdown();
                return;
            }
            // Registering this instance is what routes the On... callbacks to this object; without
            // it no messages or settings arrive.
            if (!connection.SetNotificationCallback(this))
            {
                Logging.FSLogError(Logger.FusionCommunication, "No JAWS notification. Stopping thread...");
                RaiseShutdown();
                return;
            }
            try
            {
                using (AutoResetEvent autoResetEvent = new AutoResetEvent(false))
                {
                    // Due time 0 makes the first liveness check immediate, then every
                    // JAWSAliveCheckInterval ms. The callback sets the AutoResetEvent passed as
                    // its state, and each WaitAny consumes that signal.
                    using (Timer timer = new Timer(delegate (object? state)
                    {
                        ((AutoResetEvent)state!).Set();
                    }, autoResetEvent, 0, JAWSAliveCheckInterval))
                    {
                        // Order matters: WaitAny returns the lowest signaled index. If the timer
                        // and stop event fire together, the liveness check runs first, and the
                        // still-set manual stop event ends the loop on the next pass.
                        WaitHandle[] waitHandles = new WaitHandle[]
                        {
                            autoResetEvent,
                            m_communicatorStopEvent
                        };
                        bool done = false;
                        while (!done)
                        {
                            switch (WaitHandle.WaitAny(waitHandles))
                            {
                                // Timer tick: a dead connection raises shutdown and ends the loop;
                                // a live one waits again.
                                case 0:
                                    if (!connection.IsAlive())
                                    {
                                        Logging.FSLog(Logger.FusionCommunication, "Lost JAWS connection. Shutting down.");
                                        RaiseShutdown();
                                        done = true;
                                    }
                                    break;
                                // Stop requested: the loop ends without raising ShutdownRequested,
                                // because the owner asked for it.
                                case 1:
                                    Logging.FSLog(Logger.FusionCommunication, "Stop event received.");
                                    done = true;
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception ends the thread with no shutdown raised; only the log records it.
                Logging.FSLogError(Logger.FusionCommunication, "Exception occured while attempting to wait on stop event: " + ex.Message);
            }
        }
        Logging.FSLogInformation(Logger.FusionCommunication, "FusionCommunicator thread completed.");
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Formats with at least six hex digits and parses as #RRGGBB, with red in bits 16 to 23.
    /// Example: 0xFF0000 becomes "#FF0000", opaque red; 0x80 becomes "#000080", navy. Values over
    /// 0xFFFFFF give eight digits, read as #AARRGGBB, or seven, which fail to parse and return
    /// black.
    /// </summary>
    private Color ConvertRGBUINT(uint rgbValue)
    {
        try
        {
            string value = rgbValue.ToString("X6");
            return (Color)ColorConverter.ConvertFromString("#" + value);
        }
        catch (Exception ex)
        {
            Logging.FSLogError(Logger.FusionCommunication, "Exception occured while converting RGB UINT. Returning black.: " + ex.Message);
            return Colors.Black;
        }
    }

    #endregion

    #region Event Raisers

    /// <summary>
    /// Each raiser follows this pattern: the handler field is read inside the queued delegate, so a
    /// handler subscribed after the raise but before the dispatch still receives it, and one
    /// removed meanwhile does not.
    /// </summary>
    protected void RaiseWindowPositionChanged(WindowPositionChangedArgs args)
    {
        m_dispatcher.BeginInvoke(delegate
        {
            this.WindowPositionChanged?.Invoke(this, args);
        });
    }

    protected void RaiseBackgroundColorChanged(BackgroundColorChangedArgs args)
    {
        m_dispatcher.BeginInvoke(delegate
        {
            this.BackgroundColorChanged?.Invoke(this, args);
        });
    }

    protected void RaiseBrailleCellCountChanged(BrailleCellCountChangedArgs args)
    {
        m_dispatcher.BeginInvoke(delegate
        {
            this.BrailleCellCountChanged?.Invoke(this, args);
        });
    }

    protected void RaiseBrailleViewerEnabledChanged(BrailleViewerEnabledChangedArgs args)
    {
        m_dispatcher.BeginInvoke(delegate
        {
            this.BrailleViewerEnabledChanged?.Invoke(this, args);
        });
    }

    protected void RaiseBrailleDotsViewEnabledChanged(BrailleDotsViewEnabledChangedArgs args)
    {
        m_dispatcher.BeginInvoke(delegate
        {
            this.BrailleDotsViewEnabledChanged?.Invoke(this, args);
        });
    }

    protected void RaiseBrailleMessageReceived(BrailleMessageReceivedArgs args)
    {
        m_dispatcher.BeginInvoke(delegate
        {
            this.BrailleMessageReceived?.Invoke(this, args);
        });
    }

    protected void RaiseBrailleStatusMessageReceived(BrailleStatusMessageReceivedArgs args)
    {
        m_dispatcher.BeginInvoke(delegate
        {
            this.BrailleStatusMessageReceived?.Invoke(this, args);
        });
    }

    protected void RaiseBrailleStatusCellCountChanged(BrailleStatusCellCountChangedArgs args)
    {
        m_dispatcher.BeginInvoke(delegate
        {
            this.BrailleStatusCellCountChanged?.Invoke(this, args);
        });
    }

    protected void RaiseBrailleStatusCellsEnabledChanged(BrailleStatusCellsEnabledChangedArgs args)
    {
        m_dispatcher.BeginInvoke(delegate
        {
            this.BrailleStatusCellsEnabledChanged?.Invoke(this, args);
        });
    }

    protected void RaiseBrailleMultilineModeEnabledChanged(BrailleMultilineModeEnabledChangedArgs args)
    {
        m_dispatcher.BeginInvoke(delegate
        {
            this.BrailleMultilineModeEnabledChanged?.Invoke(this, args);
        });
    }

    protected void RaiseBrailleTextViewEnabledChanged(BrailleTextViewEnabledChangedArgs args)
    {
        m_dispatcher.BeginInvoke(delegate
        {
            this.BrailleTextViewEnabledChanged?.Invoke(this, args);
        });
    }

    protected void RaiseFontColorChanged(FontColorChangedArgs args)
    {
        m_dispatcher.BeginInvoke(delegate
        {
            this.FontColorChanged?.Invoke(this, args);
        });
    }

    protected void RaiseFontFamilyChanged(FontFamilyChangedArgs args)
    {
        m_dispatcher.BeginInvoke(delegate
        {
            this.FontFamilyChanged?.Invoke(this, args);
        });
    }

    protected void RaiseFontSizeChanged(FontSizeChangedArgs args)
    {
        m_dispatcher.BeginInvoke(delegate
        {
            this.FontSizeChanged?.Invoke(this, args);
        });
    }

    protected void RaiseMonitorChanged(MonitorChangedArgs args)
    {
        m_dispatcher.BeginInvoke(delegate
        {
            this.MonitorChanged?.Invoke(this, args);
        });
    }

    protected void RaiseHighlightColorChanged(HighlightColorChangedArgs args)
    {
        m_dispatcher.BeginInvoke(delegate
        {
            this.HighlightColorChanged?.Invoke(this, args);
        });
    }

    protected void RaiseHighlightFontColorChanged(HighlightFontColorChangedArgs args)
    {
        m_dispatcher.BeginInvoke(delegate
        {
            this.HighlightFontColorChanged?.Invoke(this, args);
        });
    }

    protected void RaiseTextViewerEnabledChanged(TextViewerEnabledChangedArgs args)
    {
        m_dispatcher.BeginInvoke(delegate
        {
            this.TextViewerEnabledChanged?.Invoke(this, args);
        });
    }

    protected void RaiseTextViewerTrackingStyleChanged(TextViewerTrackingStyleChangedArgs args)
    {
        m_dispatcher.BeginInvoke(delegate
        {
            this.TextViewerTrackingStyleChanged?.Invoke(this, args);
        });
    }

    protected void RaiseTextViewerMessageReceived(TextViewerMessageReceivedArgs args)
    {
        m_dispatcher.BeginInvoke(delegate
        {
            this.TextViewerMessageReceived?.Invoke(this, args);
        });
    }

    protected void RaiseTextViewerPanMessageReceived(TextViewerPanMessageReceivedArgs args)
    {
        m_dispatcher.BeginInvoke(delegate
        {
            this.TextViewerPanMessageReceived?.Invoke(this, args);
        });
    }

    /// <summary>
    /// Used by both the exit callback and the worker thread, so shutdown always reaches subscribers
    /// through the dispatcher, never on the calling thread.
    /// </summary>
    protected void RaiseShutdown()
    {
        m_dispatcher.BeginInvoke(delegate
        {
            this.ShutdownRequested?.Invoke();
        });
    }

    #endregion
}
