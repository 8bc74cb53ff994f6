using System.Collections.Generic;
using System.Text;

namespace Ixledex.Protocol.Com
{
    /// <summary>
    /// One framed message: 0x02, 'A' (request) or 'B' (response), a space, the fragment sequence,
    /// a space, the counter, a space, the UTF-8 text, 0x03.
    /// </summary>
    public class Message
    {
        public int Counter { get; set; }

        public MessageType Type { get; set; }

        public string Text { get; set; }

        public static byte[] GetMessageData(Message message)
        {
            var data = new List<byte> { 0x02 };
            // The whole text travels as one fragment.
            data.AddRange(Encoding.ASCII.GetBytes($"{(message.Type == MessageType.Request ? 'A' : 'B')} 0 {message.Counter} "));
            data.AddRange(Encoding.UTF8.GetBytes(message.Text ?? string.Empty));
            data.Add(0x03);
            return data.ToArray();
        }

        public override string ToString() => $"{Type} {Counter}: {Text}";
    }

    public class Response
    {
        public int MessageId { get; set; }

        public string Message { get; set; }
    }
}
