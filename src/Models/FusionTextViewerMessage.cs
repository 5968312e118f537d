using BrailleAndTextViewer.Shared;

namespace BrailleAndTextViewer.Models;

/// <summary>
/// Data structure containing information needed to update the text viewer window controls.
/// </summary>
public class FusionTextViewerMessage
{
    /// <summary>
    /// The offset to the start of the word.
    /// </summary>
    public int CurrentWordStart { get; set; }

    /// <summary>
    /// The offset to the end of a word.
    /// </summary>
    public int CurrentWordEnd { get; set; }

    /// <summary>
    /// The offset to the current word.
    /// </summary>
    public int CurrentPosition { get; set; }

    /// <summary>
    /// The source of the text that will be displayed in the Text Viewer window.
    /// </summary>
    public TextViewerTextSource TextSource { get; set; }

    /// <summary>
    /// True if Say All is current, otherwise false.
    /// </summary>
    public bool IsSayAll { get; set; }

    /// <summary>
    /// The text that has recently been spoken or is current.
    /// </summary>
    public string? Text { get; set; }
}
