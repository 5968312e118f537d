/*
 * The command line that the screen reader starts the viewer with.
 */
using BrailleAndTextViewer.Shared;

namespace BrailleAndTextViewer.Tests
{
    /// <summary>
    /// Parse takes the program path as its first argument along with the switches; "/MODE:hidden"
    /// gives Hidden even though the switch name is upper case and the value lower case.
    /// </summary>
    public class CommandLineTests
    {
        [Fact]
        public void HiddenModeInAnyCaseAndDebugAreRead()
        {
            var commandLine = new CommandLine();

            Assert.True(commandLine.Parse(new[] { @"C:\Viewer\BrailleAndTextViewer.exe", "/MODE:hidden", "/debug" }));

            Assert.Equal(DisplayMode.Hidden, commandLine.DisplayMode);
            Assert.True(commandLine.Debug);
        }

        [Fact]
        public void UnknownModeIsRefused()
        {
            // A mode value that names no DisplayMode makes Parse return false.
            Assert.False(new CommandLine().Parse(new[] { "/mode:Sideways" }));
        }
    }
}
