/*
 * Holds one line of braille output with an optional selection range; each property is stored
 * through SetProperty, and -1 in both indices means no selection.
 */
namespace BrailleAndTextViewer.ViewModels
{
    public class BrailleText : ObservableObject
    {
        private string m_fullText;
        private int m_selectionStartIndex = -1;
        private int m_selectionEndIndex = -1;

        public BrailleText()
        {
            // Runs Clear so FullText starts as an empty string rather than null.
            Clear();
        }

        public string FullText
        {
            get => m_fullText;
            set => SetProperty(ref m_fullText, value);
        }

        public int SelectionStartIndex
        {
            get => m_selectionStartIndex;
            set => SetProperty(ref m_selectionStartIndex, value);
        }

        public int SelectionEndIndex
        {
            get => m_selectionEndIndex;
            set => SetProperty(ref m_selectionEndIndex, value);
        }

        /// <summary>
        /// Puts the object back in the same state as a new instance.
        /// </summary>
        public void Clear()
        {
            FullText = string.Empty;
            SelectionStartIndex = -1;
            SelectionEndIndex = -1;
        }
    }
}
