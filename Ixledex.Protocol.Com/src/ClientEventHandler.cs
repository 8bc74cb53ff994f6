/*
 * Delegate signature for server events raised when a client connects or disconnects.
 */
namespace Ixledex.Protocol.Com
{ 
    public delegate void ClientEventHandler(object sender, ClientEventArgs e);
}
