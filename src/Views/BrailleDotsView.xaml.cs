/*
 * Loads the XAML layout that pairs a braille status text block with the braille dots control.
 */
namespace BrailleAndTextViewer.Views
{
    public partial class BrailleDotsView
    {
        public BrailleDotsView()
        {
            InitializeComponent();
        }
    }
}
