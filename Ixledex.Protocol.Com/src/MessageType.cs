/*
 * Distinguishes request messages from response messages.
 */
namespace Ixledex.Protocol.Com
{
    public enum MessageType
    {
        Request,
        Response
    }
}
