/*
 * Contract for a socket listener that starts on an endpoint with a buffer size and an optional
 * client idle timeout. It addresses each connected client by a string id for sending, closing and
 * connection checks, and raises connect, disconnect and received-bytes events.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Ixledex.Protocol.Com
{
    public interface ISocketListener
    {
        IPEndPoint EndPoint { get; }
        Task StartAsync(IPEndPoint endPoint, uint bufferSize, TimeSpan? clientIdleTimeout = null, CancellationToken cancellationToken = default);
        Task StopAsync();
        bool IsListening();
        Task<int> SendAsync(string id, byte[] buffer, CancellationToken cancellationToken = default);
        Task CloseAsync(string id);
        bool IsConnected(string id);
        public event ListenerEventHandler OnConnected;
        public event ListenerEventHandler OnDisconnected;
        public event BytesReceivedHandler OnBytesReceived;
    }
}
