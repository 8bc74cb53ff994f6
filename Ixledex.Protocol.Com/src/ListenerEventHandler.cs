/*
 * Delegate signature for listener connect and disconnect events carrying socket event arguments.
 */
namespace Ixledex.Protocol.Com
{
    public delegate void ListenerEventHandler(object sender, SocketEventArgs e);
}
