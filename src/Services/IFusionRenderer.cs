/*
 * Takes snapshots of the viewer's content to hand to the screen magnifier in Hidden mode.
 */
using BrailleAndTextViewer.Shared;

namespace BrailleAndTextViewer.Services
{
    internal interface IFusionRenderer
    {
        void Render(RenderSnapshot snapshot);
    }
}
