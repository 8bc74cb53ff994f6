/*
 * Contract for a messenger that runs over a stream handed to StartAsync and exchanges string
 * messages identified by integer ids. It covers sending, responding, waiting for a message by id,
 * retry and idle-timeout settings, and heartbeat tracking, and it reports incoming messages and
 * heartbeats through events.
 */
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Ixledex.Protocol.Com
{
    public interface IMessenger
    {
        ICom Com { get; set; }
        ILogger Logger { get; }
        Task StartAsync(Stream stream, int sleep = 0);
        Task StopAsync();
        Task SendResponseAsync(string responseStr, int messageId, CancellationToken cancellationToken = default);
        Task<int> SendMessageAsync(string messageStr, CancellationToken cancellationToken = default, bool pending =true, bool retry =true);
        string WaitForMessage(int messageId, int timeOut);
        Task<Response> SendMessageAndWaitForResponseAsync(string messageStr, int timeOut, CancellationToken cancellationToken);

        MessengerRetryOptions RetryOptions { get; }
        TimeSpan? IdleTimeout { get; }
        void SetRetryOptions(MessengerRetryOptions options);
        void SetIdleTimeout(TimeSpan timeout);

        public bool UseHeartBeat { get; set; }
        public int HeartBeatInterval { get; set; }
        public int HeartBeatRetryCount { get; set; }
        
        public int HeartBeatTimeOut { get; set; }
       
        public int? HeartBeatTimeLife { get; set; }
        public DateTimeOffset? LastHeartBeat { get; set; }
        /// <summary>
        /// The result is nullable, and TcpServerCom drops a messenger only when it is false, never
        /// when it is null.
        /// </summary>
        public bool? IsHeartBeatConnected();
        public Task<bool> HeartBeatAsync(TimeSpan? timeout = null);
        
        public event MessageEventHandler OnIncomingMessage;
        public event HeartBeatEventHandler OnHeartBeat;
    }
}
