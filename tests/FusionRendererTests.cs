/*
 * Hidden mode: snapshots handed to the renderer reach the screen magnifier's stand-in, and the
 * magnifier's monitor changes come back through the registered settings trigger.
 */
using BrailleAndTextViewer.Models;
using BrailleAndTextViewer.Services;
using BrailleAndTextViewer.Shared;
using FusionInterface;

namespace BrailleAndTextViewer.Tests
{
    [Collection("Hosts")]
    public class FusionRendererTests
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

        [Fact]
        public void SnapshotsReachTheMagnifierAndItsMonitorChangesComeBack()
        {
            var dispatcher = new ImmediateDispatcher();
            // The communicator is never started here; in Hidden mode it is only the settings
            // trigger that the registration below makes available.
            var communicator = new FusionCommunicator(dispatcher, DisplayMode.Hidden);
            ServiceLocator.Register<IFusionSettingsEventTrigger>(communicator);
            var renderer = new FusionRenderer(dispatcher);
            renderer.Start();
            try
            {
                var first = new RenderSnapshot { BitmapData = new byte[] { 1, 2 }, Height = 40, WindowPosition = WindowPosition.Bottom };
                ((IFusionRenderer)renderer).Render(first);

                Assert.True(SpinWait.SpinUntil(() => FusionApplication2Class.Running?.BitmapData == first.BitmapData, Timeout));
                var magnifier = FusionApplication2Class.Running;
                // The first snapshot turns the viewer on at the snapshot's position and height:
                // Bottom becomes BTVWP_Bottom, with height 40.
                Assert.True(magnifier.Enabled);
                Assert.Equal((BTViewerWindowPosition.BTVWP_Bottom, 40), (magnifier.WindowPosition, magnifier.Height));

                var second = new RenderSnapshot { BitmapData = new byte[] { 3 }, Height = 60, WindowPosition = WindowPosition.Top };
                ((IFusionRenderer)renderer).Render(second);

                // A later snapshot also carries its new height and position through to the
                // magnifier that is already running.
                Assert.True(SpinWait.SpinUntil(() => magnifier.BitmapData == second.BitmapData, Timeout));
                Assert.Equal((BTViewerWindowPosition.BTVWP_Top, 60), (magnifier.WindowPosition, magnifier.Height));

                // The screen reader's own monitor setting is dropped in Hidden mode: the magnifier's counts.
                var monitors = new List<int>();
                communicator.MonitorChanged += (sender, e) => monitors.Add(e.MonitorId);
                communicator.OnMonitorChanged(1);
                // The callback kept by the magnifier leads back to the registered communicator,
                // and with the immediate dispatcher MonitorChanged fires before this call returns.
                magnifier.Callback.NotifyMonitorChanged(2);
                Assert.Equal(new[] { 2 }, monitors);
            }
            finally
            {
                // Stopping in finally means a failed assert still stops the renderer before the
                // next test in the collection.
                renderer.Stop();
            }
        }
    }
}
