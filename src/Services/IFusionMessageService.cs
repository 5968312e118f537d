/*
 * Hands on the braille, status and text-viewer messages, and the pan requests, that the screen
 * reader sends.
 */
using BrailleAndTextViewer.Models.FusionEvents;
using BrailleAndTextViewer.Shared;

namespace BrailleAndTextViewer.Services
{
    internal interface IFusionMessageService
    {
        event EventHandler<BrailleMessageReceivedArgs>? BrailleMessageReceived;
        event EventHandler<BrailleStatusMessageReceivedArgs>? BrailleStatusMessageReceived;
        event EventHandler<TextViewerMessageReceivedArgs>? TextViewerMessageReceived;
        event EventHandler<TextViewerPanMessageReceivedArgs>? TextViewerPanMessageReceived;
    }
}
