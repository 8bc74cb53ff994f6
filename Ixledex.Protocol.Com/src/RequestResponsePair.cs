using System.Threading;

namespace Ixledex.Protocol.Com
{
    /// <summary>
    /// A request waiting for its response; Latch is signalled when the response arrives.
    /// </summary>
    public class RequestResponsePair
    {
        public RequestResponsePair(Message request)
        {
            Request = request;
        }

        public Message Request { get; }

        public Message Response { get; set; }

        public CountdownEvent Latch { get; } = new CountdownEvent(1);
    }
}
