/*
 * Carries the name of the new text font to subscribers.
 */
namespace BrailleAndTextViewer.Models.FusionEvents
{
    internal class FontFamilyChangedArgs
    {
        public string FontFamily { get; set; }

        public FontFamilyChangedArgs(string fontFamily)
        {
            FontFamily = fontFamily;
        }
    }
}
