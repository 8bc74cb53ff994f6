/*
 * Resends unanswered messenger requests on a timer. AddRequest registers a cancellation source
 * under the message's Counter and starts a background loop. ResponseArrived removes and cancels
 * that source, and Cancel stops every loop at once through the shared parent source.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace Ixledex.Protocol.Com
{
    public class MessengerRetryOptions
    {
        /// <summary>
        /// With the defaults, the message is resent at 1, 2 and 3 seconds after AddRequest, then
        /// left alone.
        /// </summary>
        public int RetryCount { get; set; } = 3;

        public TimeSpan RetryInterval { get; set; } = TimeSpan.FromSeconds(1);
    }

    /// <summary>
    /// Sends a request again every RetryInterval until its response arrives or the tries run out.
    /// </summary>
    public class MessengerRequestRetryHandler
    {
        private readonly Messenger messenger;
        private readonly ConcurrentDictionary<int, CancellationTokenSource> requests = new ConcurrentDictionary<int, CancellationTokenSource>();
        private readonly CancellationTokenSource cancellation = new CancellationTokenSource();

        public MessengerRequestRetryHandler(Messenger messenger, MessengerRetryOptions options)
        {
            this.messenger = messenger;
            Options = options;
        }

        public MessengerRetryOptions Options { get; }

        public void Cancel() => cancellation.Cancel();

        public void ResponseArrived(int messageId)
        {
            if (requests.TryRemove(messageId, out var request))
            {
                request.Cancel();
            }
        }

        public void AddRequest(Message message)
        {
            // Linked to the handler-wide source, so Cancel ends this loop just as ResponseArrived
            // does.
            var request = CancellationTokenSource.CreateLinkedTokenSource(cancellation.Token);
            // A second request with the same Counter replaces the earlier entry in the map.
            requests[message.Counter] = request;
            _ = Task.Run(async () =>
            {
                try
                {
                    for (int tryCount = 1; tryCount <= Options.RetryCount; tryCount++)
                    {
                        // The wait comes before each send, so cancellation during the delay stops
                        // the resend; the try number is passed to the messenger with each send.
                        await Task.Delay(Options.RetryInterval, request.Token);
                        await messenger.SendMessageBaseAsync(message.Counter, message.Text, request.Token, false, false, tryCount);
                    }
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception e)
                {
                    messenger.Logger.LogError(e.ToString());
                }
                finally
                {
                    requests.TryRemove(message.Counter, out _);
                }
            });
        }
    }
}
