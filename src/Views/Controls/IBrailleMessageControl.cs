/*
 * Exposes one query that returns the current selection's bounds as a WPF Rect.
 */
using System.Windows;

namespace BrailleAndTextViewer.Views.Controls
{
    interface IBrailleMessageControl
    {
        Rect GetSelectionRect();
    }
}
