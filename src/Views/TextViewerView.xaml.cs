/*
 * Hosts the panning text line between a left and a right arrow indicator and forwards pan requests
 * to the inner text control, which does the actual panning.
 */
using BrailleAndTextViewer.Shared;
using BrailleAndTextViewer.Views.Controls;

namespace BrailleAndTextViewer.Views
{
    public partial class TextViewerView
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public TextViewerView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Pans in the specified direction. Does not scroll the scroll viewer, but gradually displays the <see cref="TextViewerView"/> till the end.
        /// 
        /// Calls <see cref="TextViewerTextControl.Pan(TextViewerPanDirection)"/>.
        /// </summary>
        /// <param name="direction">the direction to pan</param>
        public void Pan(TextViewerPanDirection direction)
        {
            // Only forwards the request; the main window calls this while the view is visible and
            // then re-renders the strip.
            TextControl.Pan(direction);
        }
    }
}
