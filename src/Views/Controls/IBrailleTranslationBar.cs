/*
 * Places the bar by x and y coordinates and sets its width separately; height isn't set here.
 */
namespace BrailleAndTextViewer.Views.Controls
{
    interface IBrailleTranslationBar
    {
        void SetPosition(double x, double y);
        void SetWidth(double width);
    }
}
