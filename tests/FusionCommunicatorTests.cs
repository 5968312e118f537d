/*
 * Messages that the screen reader sends through its stand-in, and its stopping, reaching the
 * communicator's events once the communicator has started and registered with it.
 */
using BrailleAndTextViewer.Models;
using BrailleAndTextViewer.Models.FusionEvents;
using BrailleAndTextViewer.Shared;
using FusionInterface;

namespace BrailleAndTextViewer.Tests
{
    [Collection("Hosts")]
    public class FusionCommunicatorTests : IDisposable
    {
        /// <summary>
        /// Upper bound for the polling waits below, so a communicator that never acts fails the
        /// test instead of hanging it.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

        /// <summary>
        /// ImmediateDispatcher runs each dispatched callback on the calling thread, so the events
        /// fire before each notification call returns and the asserts need no wait.
        /// </summary>
        private readonly FusionCommunicator m_communicator = new FusionCommunicator(new ImmediateDispatcher(), DisplayMode.Normal);
        private readonly ScreenReaderApplicationClass m_screenReader;
        private readonly ManualResetEventSlim m_shutdownRequested = new ManualResetEventSlim();

        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own started
        /// communicator, and Dispose stops it afterwards.
        /// </summary>
        public FusionCommunicatorTests()
        {
            // Subscribed before Start, so a shutdown raised at any time after starting is caught.
            m_communicator.ShutdownRequested += m_shutdownRequested.Set;
            m_communicator.Start();
            Assert.True(SpinWait.SpinUntil(() => ScreenReaderApplicationClass.Running?.Notification == m_communicator, Timeout));
            m_screenReader = ScreenReaderApplicationClass.Running;
        }

        public void Dispose()
        {
            m_communicator.Stop();
        }

        [Fact]
        public void BrailleTextIsSplitOnNewlinesAndMoreThan41CellsIntoTwoHalves()
        {
            var messages = new List<FusionBrailleMessage>();
            m_communicator.BrailleMessageReceived += (sender, e) => messages.Add(e.Message);

            // 41 cells are not more than 41, so all stay on the first line; the text has no
            // newline, so its second line is empty, and so is the second dot line.
            m_screenReader.Notification.OnBrailleMessage("one line", new[] { 2 }, new byte[41], new[] { 3, 4 });
            // 42 cells are more than 41, so they split into two halves of 21 (bytes 0 to 20 and 21
            // to 41); the newline splits the text into "first" and "second".
            m_screenReader.Notification.OnBrailleMessage("first\nsecond", null, Enumerable.Range(0, 42).Select(i => (byte)i).ToArray(), null);

            Assert.Equal(new[] { "one line", "" }, messages[0].Text);
            Assert.Equal(new[] { 41, 0 }, messages[0].DotPatterns.Select(line => line.Count));
            Assert.Equal(new[] { 2 }, messages[0].TextCursorOffsets);
            Assert.Equal(new[] { 3, 4 }, messages[0].BrailleCursorOffsets);

            Assert.Equal(new[] { "first", "second" }, messages[1].Text);
            Assert.Equal(Enumerable.Range(0, 21).Select(i => (byte)i), messages[1].DotPatterns[0]);
            Assert.Equal(Enumerable.Range(21, 21).Select(i => (byte)i), messages[1].DotPatterns[1]);
            // A null offset array arrives as an empty list, not as null.
            Assert.Empty(messages[1].TextCursorOffsets);
        }

        [Fact]
        public void StatusAndTextViewerMessagesArePassedOn()
        {
            FusionBrailleStatusMessage status = null;
            FusionTextViewerMessage text = null;
            m_communicator.BrailleStatusMessageReceived += (sender, e) => status = e.Message;
            m_communicator.TextViewerMessageReceived += (sender, e) => text = e.Message;

            m_screenReader.Notification.OnBrailleStatusMessage("st", new byte[] { 1, 3 });
            // The word runs from offset 4 to 7 with the position at 5; the int flag 1 becomes
            // IsSayAll true, and BTVTS_Mouse becomes Mouse.
            m_screenReader.Notification.OnTextViewerMessage("say all", 4, 7, 5, BTViewerTextSource.BTVTS_Mouse, 1);

            Assert.Equal("st", status.Text);
            Assert.Equal(new byte[] { 1, 3 }, status.DotPatterns);
            Assert.Equal("say all", text.Text);
            Assert.Equal((4, 7, 5), (text.CurrentWordStart, text.CurrentWordEnd, text.CurrentPosition));
            Assert.Equal(TextViewerTextSource.Mouse, text.TextSource);
            Assert.True(text.IsSayAll);
        }

        [Fact]
        public void PanIsPassedOnAndAnUnknownDirectionDropped()
        {
            var directions = new List<TextViewerPanDirection>();
            m_communicator.TextViewerPanMessageReceived += (sender, e) => directions.Add(e.PanDirection);

            m_screenReader.Notification.OnPanTextViewer(BTViewerPanDirection.BTVPD_Right);
            // 7 is not a defined direction, so it is dropped and only Right and Left arrive, in
            // the order sent.
            m_screenReader.Notification.OnPanTextViewer((BTViewerPanDirection)7);
            m_screenReader.Notification.OnPanTextViewer(BTViewerPanDirection.BTVPD_Left);

            Assert.Equal(new[] { TextViewerPanDirection.Right, TextViewerPanDirection.Left }, directions);
        }

        [Fact]
        public void SettingValuesMapToTheViewersOwnAndUnknownOnesToUnknown()
        {
            var positions = new List<WindowPosition>();
            var styles = new List<TextViewerTrackingStyle>();
            var enabled = new List<bool>();
            m_communicator.WindowPositionChanged += (sender, e) => positions.Add(e.WindowPosition);
            m_communicator.TextViewerTrackingStyleChanged += (sender, e) => styles.Add(e.TrackingStyle);
            m_communicator.TextViewerEnabledChanged += (sender, e) => enabled.Add(e.Enabled);

            // 0 and 1 map to Top/Bottom and AutoAdvance/Center, and 2 maps to Unknown; for the
            // enabled flag, 2 counts as enabled just as 1 does.
            foreach (var value in new[] { 0, 1, 2 })
            {
                m_screenReader.Notification.OnWindowPositionChanged(value);
                m_screenReader.Notification.OnTextViewerTrackingStyleChanged(value);
                m_screenReader.Notification.OnTextViewerEnabledChanged(value);
            }

            Assert.Equal(new[] { WindowPosition.Top, WindowPosition.Bottom, WindowPosition.Unknown }, positions);
            Assert.Equal(new[] { TextViewerTrackingStyle.AutoAdvance, TextViewerTrackingStyle.Center, TextViewerTrackingStyle.Unknown }, styles);
            Assert.Equal(new[] { false, true, true }, enabled);
        }

        [Fact]
        public void ExitMessageRequestsShutdown()
        {
            // IsSet is checked with no wait, so the exit message raises ShutdownRequested before
            // this call returns.
            m_screenReader.Notification.OnExitMessage();

            Assert.True(m_shutdownRequested.IsSet);
        }

        [Fact]
        public void ScreenReaderThatStopsRunningRequestsShutdown()
        {
            // Starting and registering must not request a shutdown by themselves.
            Assert.False(m_shutdownRequested.IsSet);

            m_screenReader.Exit();

            Assert.True(m_shutdownRequested.Wait(Timeout));
        }
    }
}
