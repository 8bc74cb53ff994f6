/*
 * Delegate signature for the listener event that reports received bytes.
 */
namespace Ixledex.Protocol.Com
{
    public delegate void BytesReceivedHandler(object sender, BytesReceivedEventArgs e);
}
