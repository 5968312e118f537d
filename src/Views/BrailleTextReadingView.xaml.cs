/*
 * Loads the XAML layout holding the braille status text block, with no further logic.
 */
namespace BrailleAndTextViewer.Views
{
    public partial class BrailleTextReadingView
    {
        public BrailleTextReadingView()
        {
            InitializeComponent();
        }
    }
}
