/*
 * Frames text requests and responses over a stream, matches responses to the requests that were
 * sent, and keeps the link checked with heartbeats. StartAsync launches a background loop that
 * drives a MessageReader. The reader cuts incoming bytes into frames that begin with 0x02 and end
 * with 0x03, handles three-byte heartbeat frames at once, and queues every other message. The loop
 * then drains that queue into OnReceive. A response whose counter is pending releases the waiting
 * caller through the pair's latch, and every other message raises OnIncomingMessage. One semaphore
 * serializes all stream writes, and UseHeartBeat starts a separate loop that sends heartbeats and
 * counts missed replies.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Ixledex.Protocol.Com
{
    public class Messenger : IMessenger
    {
        public event MessageEventHandler OnIncomingMessage;
        public event HeartBeatEventHandler OnHeartBeat;
        /// <summary>
        /// Milliseconds that HeartBeatAsync waits, when no timeout is passed, both for the
        /// heartbeat semaphore and for the reply.
        /// </summary>
        public int HeartBeatTimeOut { get; set; } = 1000;
        /// <summary>
        /// Milliseconds the heartbeat loop waits between calls to HeartBeatAsync.
        /// </summary>
        public int HeartBeatInterval { get; set; } = 10000;
        /// <summary>
        /// Missed replies at which HeartBeatAsync reports "Max retryCount" and IsHeartBeatConnected
        /// turns false.
        /// </summary>
        public int HeartBeatRetryCount { get; set; } = 3;

        /// <summary>
        /// Null until SetRetryOptions has created a handler.
        /// </summary>
        public MessengerRetryOptions RetryOptions => requestRetryHandler?.Options;

        public TimeSpan? IdleTimeout => idleTimeout;

        public void SetRetryOptions(MessengerRetryOptions options)
        {
            // The old handler is cancelled before it is replaced. SendMessageBaseAsync hands sent
            // requests to the current handler, and OnReceive reports response counters to it.
            requestRetryHandler?.Cancel();
            requestRetryHandler = new MessengerRequestRetryHandler(this, options);
        }

        public void SetIdleTimeout(TimeSpan timeout)
        {
            // CheckIdleState compares this against lastMessageDate, which stays null until
            // StartAsync runs.
            idleTimeout = timeout;
        }

        private readonly ILogger<Messenger> logger;

        /// <summary>
        /// Keyed by message counter. Entries stay after their response arrives and are pruned only
        /// by RemoveOldPendingRequests.
        /// </summary>
        private readonly ConcurrentDictionary<int, RequestResponsePair> pendingRequests;
        /// <summary>
        /// Serializes every write to Stream: requests, responses and heartbeats. StartAsync also
        /// holds it while it sets up.
        /// </summary>
        private readonly SemaphoreSlim streamWriteSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Allows only one heartbeat exchange at a time.
        /// </summary>
        private readonly SemaphoreSlim heartBeatSemaphore = new SemaphoreSlim(1, 1);
        private CancellationTokenSource readerCancellationTokenSource;
        private CancellationTokenSource heartBeatTokenSource;
        /// <summary>
        /// Last issued id. Interlocked.Increment makes the first id 1.
        /// </summary>
        private int counter;
        private bool useHeartBeat;
        /// <summary>
        /// Consecutive heartbeats without a reply. A successful reply resets it to 0.
        /// </summary>
        private long wrongHeartBeatCounter;
        /// <summary>
        /// IsHeartBeat treats a three-byte frame as a request when its middle byte is 'A', and as a
        /// reply otherwise.
        /// </summary>
        private readonly byte[] heartBeatRequest = new byte[] { 0x02, Convert.ToByte('A'), 0x03 };
        private readonly byte[] heartBeatResponse = new byte[] { 0x02, Convert.ToByte('B'), 0x03 };
        private readonly object heartBeatLock = new object();
        /// <summary>
        /// HeartBeatArrivedAsync sets this when a reply frame arrives. HeartBeatAsync waits on it.
        /// </summary>
        private readonly ManualResetEventSlim heartBeatResponseReset = new ManualResetEventSlim(false);
        /// <summary>
        /// Shared with MessageReader. It is set when a message is queued and when reading stops,
        /// which wakes the dispatch loop.
        /// </summary>
        private readonly ManualResetEventSlim messageArrived = new ManualResetEventSlim(false);
        private MessengerRequestRetryHandler requestRetryHandler;

        public Messenger(ILogger<Messenger> logger)
        {
            this.logger = logger;
            this.pendingRequests = new ConcurrentDictionary<int, RequestResponsePair>();
        }

        public ICom Com { get; set; }

        public ILogger Logger => logger;

        public Stream Stream { get; private set; }

        public bool UseHeartBeat
        {
            get => useHeartBeat;
            // The setter starts or stops the background heartbeat loop.
            set => SetUseHeartBeat(value);
        }

        /// <summary>
        /// Milliseconds a successful heartbeat stays fresh. Within that time HeartBeatAsync returns
        /// true without sending anything.
        /// </summary>
        public int? HeartBeatTimeLife { get; set; }

        public DateTimeOffset? LastHeartBeat { get; set; }

        public bool? IsHeartBeatConnected()
        {
            if (UseHeartBeat)
            {
                // With a retry count of 3, two misses still give true and the third gives false.
                return Interlocked.Read(ref wrongHeartBeatCounter) < HeartBeatRetryCount;
            }
            // Null means heartbeats are off, so no answer is given.
            return null;
        }

        public async Task StartAsync(Stream stream, int sleep = 0)
        {
            // Holding the write semaphore makes concurrent sends wait until Stream is assigned and
            // the reader is running.
            await streamWriteSemaphore.WaitAsync();
            try
            {
                // StopAsync cancels this source but never clears it, so any later call also
                // returns here.
                if (readerCancellationTokenSource != null)
                {
                    return;
                }
                this.readerCancellationTokenSource = new CancellationTokenSource();
                CancellationToken cancellationToken = this.readerCancellationTokenSource.Token;

                // Signalled once the reader has been created and launched. StartAsync blocks on it
                // below.
                var resetEvent = new ManualResetEvent(false);
                this.Stream = stream;

                Task.Run(async () =>
                {
                    MessageReader messageReader = new MessageReader(this, messageArrived, this.Stream, cancellationToken);
                    logger.LogDebug("Message reader started");
                    // Called without await, so the read loop continues on its own once it reaches
                    // its first await. This task goes on to dispatch messages.
                    messageReader.StartReaderAsync(sleep);
                    resetEvent.Set();

                    while (!cancellationToken.IsCancellationRequested)
                    {
                        try
                        {
                            // Blocks until the reader queues a message. Cancellation throws
                            // OperationCanceledException, which is ignored, and the loop condition
                            // then ends the loop.
                            messageArrived.Wait(cancellationToken);
                            // Resetting before the queue is drained means a message queued during
                            // draining sets the event again, so the next Wait returns at once.
                            messageArrived.Reset();
                            while (!await messageReader.IsEmptyAsync())
                            {
                                Message message = await messageReader.GetMessageAsync();
                                if (message != null)
                                {
                                    OnReceive(message);
                                }
                            }
                        }
                        catch (OperationCanceledException)
                        {
                        }
                        catch (Exception exc)
                        {
                            logger.LogError(exc.ToString());
                        }
                    }
                    logger.LogDebug("Message reader stoped");

                }, cancellationToken);


                // StartAsync returns only after the reader has been launched.
                resetEvent.WaitOne();
                // Starts the idle clock that CheckIdleState uses.
                this.lastMessageDate = DateTimeOffset.UtcNow;
            }
            finally
            {
                streamWriteSemaphore.Release();
            }
        }


        /// <summary>
        /// Every response counter is reported to the retry handler, even when no pending entry
        /// exists. A response with no matching pair is passed to IncomingMessage like a request.
        /// </summary>
        private void OnReceive(Message message)
        {
            if (message.Type == MessageType.Response)
            {
                requestRetryHandler?.ResponseArrived(message.Counter);
                if (pendingRequests.TryGetValue(message.Counter, out RequestResponsePair requestResult))
                {
                    requestResult.Response = message;
                    requestResult.Latch.Signal();
                    this.logger.LogDebug($"IN Id:{message.Counter} Message:{message.Text}");
                }
                else
                {
                    IncomingMessage(message);
                }
            }
            else
            {
                IncomingMessage(message);
            }
            // Any received message refreshes the idle clock.
            this.lastMessageDate = DateTimeOffset.UtcNow;
        }

        /// <summary>
        /// With no subscriber, the message is logged as an error and dropped.
        /// </summary>
        private void IncomingMessage(Message message)
        {
            if (this.OnIncomingMessage != null)
            {
                this.logger.LogDebug($"IN Id:{message.Counter} Message:{message.Text}");
                this.OnIncomingMessage(this, new MessageEventArgs { Message = message });
            }
            else
            {
                this.logger.LogError($"IN Id:{message.Counter} Message:{message.Text}");
            }
        }

        public virtual Task StopAsync()
        {
            // Only cancels the retry, heartbeat and reader loops. It neither waits for them to end
            // nor closes Stream.
            requestRetryHandler?.Cancel();
            heartBeatTokenSource?.Cancel();
            readerCancellationTokenSource?.Cancel();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Reuses the caller's messageId so the peer can match the response. Nothing is added to
        /// pendingRequests or to the retry handler.
        /// </summary>
        public async Task SendResponseAsync(string responseStr, int messageId, CancellationToken cancellationToken = default)
        {
            var message = new Message
            {
                Counter = messageId,
                Type = MessageType.Response,
                Text = responseStr,
            };
            this.logger.LogDebug($"OUT Id:{message.Counter} Message:{message.Text}");

            byte[] data = Message.GetMessageData(message);

            await streamWriteSemaphore.WaitAsync();
            try
            {
                await this.Stream.WriteAsync(data, 0, data.Length, cancellationToken);
            }
            finally
            {
                streamWriteSemaphore.Release();
            }
        }

        public async Task<int> SendMessageAsync(string messageStr, CancellationToken cancellationToken = default, bool pending = true, bool retry = true)
        {
            // Ids come from the same counter as SendMessageAndWaitForResponseAsync, so every id is
            // unique within the instance.
            int messageId = Interlocked.Increment(ref counter);
            await SendMessageBaseAsync(messageId, messageStr, cancellationToken, pending, retry);
            return messageId;
        }

        /// <summary>
        /// Here retry defaults to false, so SendMessageAndWaitForResponseAsync requests never reach
        /// the retry handler. tryCount only appears in the log line.
        /// </summary>
        internal async Task SendMessageBaseAsync(int messageId, string messageStr, CancellationToken cancellationToken = default, bool pending = true, bool retry = false, int tryCount = 0)
        {
            // Every hundredth id triggers pruning. For example, id 200 removes pending entries
            // whose counter is below 190.
            if (messageId % 100 == 0)
            {
                RemoveOldPendingRequests(messageId);
            }
            var message = new Message
            {
                Counter = messageId,
                Type = MessageType.Request,
                Text = messageStr,
            };

            // The entry is registered before the write so that a fast response finds it in
            // OnReceive.
            if (pending)
            {
                var requestResult = new RequestResponsePair(message);
                pendingRequests.TryAdd(message.Counter, requestResult);
            }

            var data = Message.GetMessageData(message);
            await streamWriteSemaphore.WaitAsync();
            try
            {
                // If the write throws, the exception propagates after the semaphore is released.
                // The pending entry stays, and the request is not given to the retry handler.
                await Stream.WriteAsync(data, 0, data.Length, cancellationToken);
                this.logger.LogDebug($"OUT Length:{data.Length} Id:{message.Counter} Message:{message.Text} try: {tryCount}");
                this.lastMessageDate = DateTimeOffset.UtcNow;
                if (retry)
                {
                    requestRetryHandler?.AddRequest(message);
                }
            }
            finally
            {
                streamWriteSemaphore.Release();
            }
        }

        private void RemoveOldPendingRequests(int messageId)
        {
            // The ids are copied into a list first, so removals do not change the sequence being
            // enumerated.
            var messagesForRemove = pendingRequests.Values.Where(i => i.Request.Counter < messageId - 10).Select(i => i.Request.Counter).ToList();
            foreach (int pendingId in messagesForRemove)
            {
                pendingRequests.TryRemove(pendingId, out RequestResponsePair result);
            }
        }

        /// <summary>
        /// Blocks the calling thread for up to timeOut milliseconds on the pair's latch. The id
        /// must have been sent with pending true, or this throws at once.
        /// </summary>
        public string WaitForMessage(int messageId, int timeOut)
        {
            if (!this.pendingRequests.TryGetValue(messageId, out RequestResponsePair requestResult))
            {
                throw new Exception($"No pending request: {messageId}");
            }
            if (requestResult.Latch.Wait(timeOut))
            {
                return requestResult.Response.Text;
            }
            // On timeout, the exception text is the request's ToString.
            throw new TimeoutException(requestResult.Request.ToString());
        }

        /// <summary>
        /// After the asynchronous send, WaitForMessage blocks the thread synchronously until the
        /// response arrives or timeOut expires.
        /// </summary>
        public async Task<Response> SendMessageAndWaitForResponseAsync(string messageStr, int timeOut, CancellationToken cancellationToken)
        {
            int messageId = Interlocked.Increment(ref counter);
            await SendMessageBaseAsync(messageId, messageStr, cancellationToken);
            string message = WaitForMessage(messageId, timeOut);
            return new Response { MessageId = messageId, Message = message };
        }

        private void SetUseHeartBeat(bool value)
        {
            // The lock keeps concurrent toggles from starting two loops or losing a cancellation.
            lock (heartBeatLock)
            {
                if (value == useHeartBeat)
                {
                    return;
                }
                useHeartBeat = value;
                if (useHeartBeat)
                {
                    // Cancels any earlier loop before the new token source replaces it.
                    heartBeatTokenSource?.Cancel();
                    this.heartBeatTokenSource = new CancellationTokenSource();
                    CancellationToken cancellationToken = heartBeatTokenSource.Token;
                    Task.Run(async () =>
                    {
                        logger.LogDebug("Heartbeat started");
                        while (!cancellationToken.IsCancellationRequested)
                        {
                            try
                            {
                                // Stream is null until StartAsync, so the loop only waits until
                                // then.
                                if (this.Stream != null)
                                {
                                    await HeartBeatAsync();
                                }
                                // When cancellation interrupts the delay, the exception is logged
                                // by the catch below, and the loop condition then ends the loop.
                                await Task.Delay(TimeSpan.FromMilliseconds(HeartBeatInterval), cancellationToken);
                            }
                            catch (Exception exc)
                            {
                                logger.LogError(exc.ToString());
                            }
                        }
                        logger.LogDebug("Heartbeat stoped");
                    }, cancellationToken);
                }
                else
                {
                    this.heartBeatTokenSource?.Cancel();
                }
            }
        }

        /// <summary>
        /// Returns false once nothing has been sent or received for IdleTimeout. For example, with
        /// a 30 s timeout and the last message 40 s ago, it raises OnHeartBeat with "Idle timeout"
        /// and the full retry count.
        /// </summary>
        private bool CheckIdleState()
        {
            if (IdleTimeout.HasValue && this.lastMessageDate.HasValue)
            {
                if (this.lastMessageDate.Value.Add(this.IdleTimeout.Value) < DateTimeOffset.UtcNow)
                {
                    var heartBeatEventArgs = new HeartBeatEventArgs
                    {
                        RetryCount = HeartBeatRetryCount,
                        Error = "Idle timeout"
                    };
                    this.logger.LogWarning("Idle timeout");
                    this.OnHeartBeat?.Invoke(this, heartBeatEventArgs);
                    return false;
                }
            }
            return true;
        }

        public async Task<bool> HeartBeatAsync(TimeSpan? timeout = null)
        {
            // If another heartbeat holds the semaphore longer than the timeout, this returns false
            // without counting a miss.
            if (!await heartBeatSemaphore.WaitAsync(timeout ?? TimeSpan.FromMilliseconds(HeartBeatTimeOut)))
            {
                return false;
            }
            try
            {
                if (!CheckIdleState())
                {
                    return false;
                }

                // With HeartBeatTimeLife 5000 and the last success 3000 ticks ago, this returns
                // true without sending.
                if (HeartBeatTimeLife.HasValue && this.lastHeartBeatTick.HasValue)
                {
                    try
                    {
                        if (Environment.TickCount - this.lastHeartBeatTick.Value < HeartBeatTimeLife.Value)
                        {
                            return true;
                        }
                    }
                    catch
                    {

                    }
                }

                // Reset before sending, so only a reply that arrives after this point can satisfy
                // the wait below.
                heartBeatResponseReset.Reset();
                await SendHeartBeatAsync(heartBeatRequest);

                // Blocks the thread until a reply frame sets the event or the timeout expires.
                if (!heartBeatResponseReset.Wait(timeout ?? TimeSpan.FromMilliseconds(HeartBeatTimeOut)))
                {
                    long wrongCounter = Interlocked.Increment(ref wrongHeartBeatCounter);
                    logger.LogWarning($"Heartbeat try: {wrongCounter}");

                    var heartBeatEventArgs = new HeartBeatEventArgs
                    {
                        RetryCount = wrongCounter,
                    };

                    // Below the threshold, the event is still raised with the count but without an
                    // Error.
                    if (wrongCounter >= HeartBeatRetryCount)
                    {
                        heartBeatEventArgs.Error = "Max retryCount";
                        logger.LogError($"Heartbeat max try: {wrongCounter}");
                    }
                    OnHeartBeat?.Invoke(this, heartBeatEventArgs);
                    return false;
                }
                logger.LogDebug($"IN Heartbeat");
                // Success clears the miss count and records the tick that the HeartBeatTimeLife
                // shortcut uses.
                Interlocked.Exchange(ref wrongHeartBeatCounter, 0);
                this.lastHeartBeatTick = Environment.TickCount;
                this.LastHeartBeat = DateTimeOffset.UtcNow;
                OnHeartBeat?.Invoke(this, new HeartBeatEventArgs());
                return true;
            }
            finally
            {
                heartBeatSemaphore.Release();
            }
        }

        private int? lastHeartBeatTick;
        private DateTimeOffset? lastMessageDate;
        private TimeSpan? idleTimeout;

        /// <summary>
        /// MessageReader calls this for every heartbeat frame. A request is answered with the
        /// response frame and an idle check. Any other frame completes the wait in HeartBeatAsync.
        /// </summary>
        internal async Task HeartBeatArrivedAsync(MessageType messageType)
        {
            if (messageType == MessageType.Request)
            {
                await SendHeartBeatAsync(heartBeatResponse);
                logger.LogDebug($"OUT Heartbeat");
                CheckIdleState();
            }
            else
            {
                heartBeatResponseReset.Set();
            }
        }

        /// <summary>
        /// Write errors are logged rather than thrown, so the heartbeat loop and the reader keep
        /// running. The write takes no cancellation token.
        /// </summary>
        private async Task SendHeartBeatAsync(byte[] heartbeat)
        {
            await streamWriteSemaphore.WaitAsync();
            try
            {
                await this.Stream.WriteAsync(heartbeat, 0, 3);
            }
            catch (Exception e)
            {
                logger.LogError($"Hearbeat error: {e}");
            }
            finally
            {
                streamWriteSemaphore.Release();
            }
        }
    }

    public class TcpMessenger : Messenger, ITcpMessenger
    {
        public TcpMessenger(ILogger<TcpMessenger> logger)
            : base(logger)
        {
            // Each instance gets a random GUID as its Id.
            Id = Guid.NewGuid().ToString();
        }

        public override async Task StopAsync()
        {
            await base.StopAsync();
            // The client is closed after the base loops have been cancelled.
            this.Client?.Close();
        }

        public TcpClient Client { get; set; }

        public System.Security.Cryptography.X509Certificates.X509Certificate2 RemoteCertificate { get; set; }

        public System.Security.Cryptography.X509Certificates.X509Certificate2 LocalCertificate { get; set; }

        public string Id { get; }

        /// <summary>
        /// Any exception, or a missing or unconnected socket, gives false.
        /// </summary>
        public bool IsConnected()
        {
            try
            {
                if (Client?.Client != null && Client.Client.Connected)
                {
                    // A zero-timeout poll reports readable both when data is waiting and when the
                    // peer has closed. A zero-byte peek tells the two apart without taking data
                    // away from the reader.
                    if (Client.Client.Poll(0, SelectMode.SelectRead))
                    {
                        byte[] buff = new byte[1];
                        if (Client.Client.Receive(buff, SocketFlags.Peek) == 0)
                        {
                            // Client disconnected
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Reads the stream into frames, hands heartbeat frames straight to the messenger, and queues
    /// parsed messages under a semaphore. The messenger's dispatch loop consumes them.
    /// </summary>
    internal class MessageReader
    {
        private readonly CancellationToken cancellationToken;
        private readonly Stream stream;
        private readonly Messenger messenger;
        private readonly ManualResetEventSlim messageArrived;
        private readonly Queue<Message> messageQueue = new Queue<Message>();
        private readonly SemaphoreSlim messageQueueSemaphore = new SemaphoreSlim(1, 1);

        public MessageReader(Messenger messenger, ManualResetEventSlim messageArrived, Stream stream, CancellationToken cancellationToken)
        {
            this.messenger = messenger;
            this.messageArrived = messageArrived;
            this.cancellationToken = cancellationToken;
            this.stream = stream;
        }

        internal async Task StartReaderAsync(int sleep = 0)
        {
            byte[] buffer = new byte[1024 * 128];
            // Holds the current frame across reads, so a frame split over several ReadAsync calls
            // is put back together.
            List<byte> messageStream = new List<byte>();
            try
            {
                while (!cancellationToken.IsCancellationRequested)
                {
                    int length = 0;
                    try
                    {
                        length = await stream.ReadAsync(buffer, 0, buffer.Length, cancellationToken);

                        if (length > 0)
                        {
                            this.messenger.Logger.LogDebug($"read: {length}");
                            for (int i = 0; i < length; i++)
                            {
                                // A start byte drops any partial frame collected so far.
                                if (buffer[i] == 0x02)
                                {
                                    messageStream.Clear();
                                }
                                messageStream.Add(buffer[i]);

                                // For example, bytes 0x02 'A' 0x03 form a three-byte heartbeat
                                // frame. Longer frames go to ProcessMessage.
                                if (buffer[i] == 0x03)
                                {
                                    this.messenger.Logger.LogDebug($"end byte arrived: {messageStream.Count}");
                                    if (!await ProcessHeartBeatAsync(messageStream))
                                    {
                                        // A format error thrown here escapes the byte loop, is
                                        // logged by the general catch below, and skips the rest of
                                        // that read.
                                        Message message = ProcessMessage(messageStream);
                                        if (message != null)
                                        {
                                            await messageQueueSemaphore.WaitAsync(cancellationToken);
                                            try
                                            {
                                                messageQueue.Enqueue(message);
                                                messageArrived.Set();
                                            }
                                            finally
                                            {
                                                messageQueueSemaphore.Release();
                                            }
                                        }
                                    }
                                    messageStream.Clear();
                                }
                            }
                        }
                        else
                        {
                            // A zero-length read means the stream has ended, so reading stops.
                            break;
                        }
                    }
                    catch (OperationCanceledException)
                    {
                    }
                    catch (IOException)
                    {
                        // IO and disposal errors end the read loop. Other exceptions are logged
                        // and reading goes on.
                        break;
                    }
                    catch (System.ObjectDisposedException)
                    {
                        break;
                    }
                    catch (Exception e)
                    {
                        this.messenger.Logger.LogError(e.ToString());
                    }
                    Array.Clear(buffer, 0, buffer.Length);
                    if (sleep != 0)
                    {
                        // Throttles reading by blocking the thread for sleep milliseconds after
                        // each read.
                        Thread.Sleep(sleep);
                    }
                }
                // One last signal lets the dispatch loop drain anything still queued once reading
                // has stopped.
                messageArrived.Set();
            }
            catch (Exception e)
            {
                this.messenger.Logger.LogError(e.ToString());
            }
        }

        /// <summary>
        /// Checking and dequeuing are separate locked calls. Because the dispatch loop is the
        /// consumer, the queue cannot empty between its check and its GetMessageAsync.
        /// </summary>
        internal async Task<bool> IsEmptyAsync()
        {
            await messageQueueSemaphore.WaitAsync(cancellationToken);
            try
            {
                return messageQueue.Count == 0;
            }
            finally
            {
                messageQueueSemaphore.Release();
            }
        }

        internal async Task<Message> GetMessageAsync()
        {
            await messageQueueSemaphore.WaitAsync(cancellationToken);
            try
            {
                return messageQueue.Dequeue();
            }
            finally
            {
                messageQueueSemaphore.Release();
            }
        }

        private async Task<bool> ProcessHeartBeatAsync(List<byte> messageData)
        {
            if (IsHeartBeat(messageData, out MessageType messageType))
            {
                await this.messenger.HeartBeatArrivedAsync(messageType);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Any three-byte frame that starts with 0x02 and ends with 0x03 counts as a heartbeat. A
        /// middle byte 'A' means request, and any other byte means reply.
        /// </summary>
        private bool IsHeartBeat(List<byte> messageData, out MessageType messageType)
        {
            messageType = MessageType.Response;
            if (messageData.Count == 3)
            {
                messageType = messageData[1] == 'A' ? MessageType.Request : MessageType.Response;
                return messageData[0] == 0x02 && messageData[2] == 0x03;
            }
            return false;
        }

        /// <summary>
        /// Expects 0x02, a type byte ('A' for request, anything else for response), a space, the
        /// fragment sequence digits and a space, the counter digits and a space, then UTF-8 text up
        /// to 0x03. For example, 0x02 'B' " 0 17 OK" 0x03 gives a response with counter 17 and text
        /// "OK".
        /// </summary>
        private static Message ProcessMessage(List<byte> messageData)
        {
            Message message;
            using (var stream = new MemoryStream(messageData.ToArray()))
            {
                int data = stream.ReadByte();
                if (data != 0x02)
                {
                    throw new Exception("Not starting with 2");
                }
                int typeData = stream.ReadByte();
                message = new Message { Type = typeData == 'A' ? MessageType.Request : MessageType.Response };

                data = stream.ReadByte();
                if (data != 32)
                {
                    throw new Exception("Wrong format");
                }
                var fragmentSeq = ReadInt(stream);
                message.Counter = ReadInt(stream);

                using (MemoryStream msgData = new MemoryStream())
                {
                    while ((data = stream.ReadByte()) != 0x03)
                    {
                        msgData.WriteByte(Convert.ToByte(data));
                    }
                    message.Text = Encoding.UTF8.GetString(msgData.ToArray());
                }
            }
            return message;
        }

        /// <summary>
        /// Reads ASCII digits until a space and parses them. For example, "123 " gives 123. A
        /// non-digit byte throws, and so do an empty digit run and a value beyond the int range,
        /// both from int.Parse.
        /// </summary>
        private static int ReadInt(Stream stream)
        {
            StringBuilder stringBuilder = new StringBuilder(64);
            int temp;
            while ((temp = stream.ReadByte()) != 32)
            {
                if (temp < 48 || 57 < temp)
                {
                    throw new Exception("Unexpected character");
                }
                stringBuilder.Append(Convert.ToChar(temp));
            }

            return int.Parse(stringBuilder.ToString());
        }
    }
}
