/*
 * Lists the four edges for docking, with int values fixed explicitly from zero to three.
 */
namespace BrailleAndTextViewer.WpfAppBar
{
    public enum DockEdge : int
    {
        Left = 0,
        Top = 1,
        Right = 2,
        Bottom = 3
    }
}
