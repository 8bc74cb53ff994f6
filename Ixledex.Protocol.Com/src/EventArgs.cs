using System;

namespace Ixledex.Protocol.Com
{
    public class MessageEventArgs : EventArgs
    {
        public Message Message { get; set; }
    }

    /// <summary>
    /// RetryCount is the number of heartbeats missed in a row; Error is set once the messenger
    /// gives up (max retries or idle timeout).
    /// </summary>
    public class HeartBeatEventArgs : EventArgs
    {
        public long RetryCount { get; set; }

        public string Error { get; set; }
    }

    public class ClientEventArgs : EventArgs
    {
        public ITcpMessenger Messenger { get; set; }
    }

    public class SocketEventArgs : EventArgs
    {
        public string Id { get; set; }
    }

    public class BytesReceivedEventArgs : SocketEventArgs
    {
        public byte[] Bytes { get; set; }
    }
}
