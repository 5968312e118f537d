/*
 * Carries one processed text-viewer result: the collapsed text, where it came from, its reading
 * direction, and the highlighted word as start and end indices into FullText, with -1 meaning
 * none.
 */
using BrailleAndTextViewer.Shared;

namespace BrailleAndTextViewer.ViewModels
{
    public class TextViewerText : ObservableObject
    {
        private string m_fullText;
        private TextViewerTextSource m_textSource;
        private bool m_rightToLeftLanguage;

        private int m_selectedWordStartIndex = -1;
        private int m_selectedWordEndIndex = -1;

        public TextViewerText()
        {
            Clear();
        }

        public string FullText
        {
            get => m_fullText;
            set => SetProperty(ref m_fullText, value);
        }

        public int SelectedWordStartIndex
        {
            get => m_selectedWordStartIndex;
            set => SetProperty(ref m_selectedWordStartIndex, value);
        }

        public int SelectedWordEndIndex
        {
            get => m_selectedWordEndIndex;
            set => SetProperty(ref m_selectedWordEndIndex, value);
        }

        public TextViewerTextSource TextSource
        {
            get => m_textSource;
            set => SetProperty(ref m_textSource, value);
        }

        public bool RightToLeftLanguage
        {
            get => m_rightToLeftLanguage;
            set => SetProperty(ref m_rightToLeftLanguage, value);
        }

        /// <summary>
        /// Only FullText goes through its setter; the selection indices and text source are written
        /// to their fields, so they change without notification, and RightToLeftLanguage keeps its
        /// value.
        /// </summary>
        public void Clear()
        {
            FullText = string.Empty;
            m_selectedWordStartIndex = -1;
            m_selectedWordEndIndex = -1;
            m_textSource = TextViewerTextSource.Unknown;
        }
    }
}
