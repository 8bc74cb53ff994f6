/*
 * Delegate signature for a messenger's incoming-message event.
 */
namespace Ixledex.Protocol.Com
{
    public delegate void MessageEventHandler(object sender, MessageEventArgs e);
}
