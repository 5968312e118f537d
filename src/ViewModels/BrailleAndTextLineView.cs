
/*
 * Pairs two BrailleText models for one display line, dots and text, and resets both in place on
 * construction and through Clear.
 */
namespace BrailleAndTextViewer.ViewModels
{
    internal class BrailleAndTextLineView : ObservableObject
    {
        private BrailleText m_brailleDots = new BrailleText();
        private BrailleText m_brailleText = new BrailleText();

        public BrailleAndTextLineView()
        {
            Clear();
        }
        public BrailleText BrailleDots
        {
            get => m_brailleDots;
            set => SetProperty(ref m_brailleDots, value);
        }
        public BrailleText BrailleText
        {
            get => m_brailleText;
            set => SetProperty(ref m_brailleText, value);
        }

        /// <summary>
        /// Clears the existing instances instead of assigning new ones, so no BrailleDots or
        /// BrailleText property change is raised.
        /// </summary>
        public void Clear()
        {
            BrailleDots.Clear();
            BrailleText.Clear();
        }
    }
}
