/*
 * Drives a device through IRemoteService. Open connects and starts a background poll that reports
 * connection changes. Write sends a request and keeps the returned session id, and Read polls that
 * session until it leaves the in-progress states, then decodes its base64 result as UTF-8 text.
 * Open must run before Read, because Read links to the token source Open creates, and Write must
 * come before Read to supply the session id. Read and Write share one write lock, so they never
 * run at the same time.
 */
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BMS.Abstractions.Interfaces;
using BMS.Logic.Interfaces;

namespace BMS.Logic.Services
{
    internal class RemoteDriver : IRemoteDriver, IDriver
    {
        private readonly IRemoteService remoteService;
        private readonly ILogger<RemoteDriver> logger;

        /// <summary>
        /// Replaced on every Open; cancelling it stops the poll loop and any Read whose token is
        /// linked to it.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        private Task connectionCheckTask;

        /// <summary>
        /// Set by Write and used by the next Read; each Write replaces it.
        /// </summary>
        private string sessionId;
        /// <summary>
        /// Written by the poll task and by Close, read by IsOpen without the lock.
        /// </summary>
        private bool isOpen;

        private readonly ReaderWriterLockSlim locker = new ReaderWriterLockSlim();

        public RemoteDriver(
            IRemoteService remoteService,
            ILogger<RemoteDriver> logger)
        {
            this.remoteService = remoteService;
            this.logger = logger;
        }

        public event EventHandler<ConnectionChangedEventArgs> ConnectionChanged;

        private void OnConnectionChanged(ConnectionChangedEventArgs args)
        {
            this.ConnectionChanged?.Invoke(this, args);
        }

        public string DeviceId { get; set; }

        /// <summary>
        /// ConnectAsync is waited on synchronously, and its exceptions reach the caller because it
        /// runs outside the try. Failures while starting the poll are only logged.
        /// </summary>
        public void Open()
        {
            if (string.IsNullOrEmpty(this.DeviceId))
            {
                throw new ArgumentNullException(nameof(this.DeviceId));
            }

            this
                .remoteService
                .ConnectAsync(this.DeviceId)
                .GetAwaiter()
                .GetResult();

            try
            {
                // Stops the previous poll before a new one starts, so only one loop updates
                // isOpen.
                this.cancellationTokenSource?.Cancel();
                this.cancellationTokenSource = new CancellationTokenSource();
                var token = this.cancellationTokenSource.Token;
                this.connectionCheckTask = Task.Run(async () =>
                {
                    // The first check runs 3 seconds after Open, and later checks run every 10
                    // seconds.
                    await Task.Delay(TimeSpan.FromSeconds(3), token);
                    var connectionState = false;
                    int closedCounter = 0;
                    while (!token.IsCancellationRequested)
                    {
                        try
                        {
                            this.isOpen = await this.remoteService.IsConnectedAsync(this.DeviceId);
                        }
                        catch (Exception)
                        {
                            this.isOpen = false;
                        }

                        // A drop from connected to disconnected is reported only after three
                        // failed checks in a row. For checks that give true, false, false, false,
                        // the counter goes 1, 2, 3 and the event fires on the third false. A move
                        // to connected is reported at once. Because connectionState starts false,
                        // a device that never connects raises no event.
                        var checkState = true;
                        if (connectionState && !this.isOpen)
                        {
                            closedCounter++;
                            checkState = closedCounter >= 3;
                        }
                        else
                        {
                            closedCounter = 0;
                        }

                        if (checkState && connectionState != this.isOpen)
                        {
                            closedCounter = 0;
                            connectionState = this.isOpen;
                            var args = new ConnectionChangedEventArgs()
                            {
                                IsConnected = connectionState,
                            };
                            this.OnConnectionChanged(args);
                        }

                        // When the token is cancelled, this delay throws and the task ends.
                        await Task.Delay(TimeSpan.FromSeconds(10), token);
                    }
                }, token);
            }
            catch (Exception e)
            {
                this.logger.LogError(e.ToString());
            }
        }

        public string Read()
        {
            this.locker.EnterWriteLock();
            try
            {
                if (string.IsNullOrEmpty(this.DeviceId))
                {
                    throw new ArgumentNullException(nameof(this.DeviceId));
                }

                // Depends on the token source made by Open; cancelling that source also cancels
                // this read.
                using var internalCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(this.cancellationTokenSource.Token);
                var token = internalCancellationTokenSource.Token;
                // Lets the calling thread wait until the polling task has reached a final state.
                using var sessionEnded = new ManualResetEvent(false);
                var readingTask = Task.Run(async () =>
                {
                    while (!token.IsCancellationRequested)
                    {
                        // Each poll waits 1 second before asking for the session state.
                        await Task.Delay(TimeSpan.FromSeconds(1), token);
                        var sessionInfo = await this.remoteService.GetAsync(this.DeviceId, this.sessionId);
                        // NotStarted and InProgress are in-progress states; any other state ends the
                        // polling.
                        if (sessionInfo.State != SessionState.NotStarted && sessionInfo.State != SessionState.InProgress)
                        {
                            sessionEnded.Set();
                            return sessionInfo;
                        }
                    }

                    throw new TimeoutException();
                }, token);
                
                // The whole read is limited to 5 seconds, about four polls. The same timeout also
                // fires if GetAsync throws, because the event is then never set.
                if(!sessionEnded.WaitOne(TimeSpan.FromSeconds(5)))
                {
                    internalCancellationTokenSource.Cancel();
                    throw new TimeoutException();
                }

                // Result may block briefly, because Set runs just before the task returns.
                var result = readingTask.Result;
                if (result.State == SessionState.Fail)
                {
                    throw new Exception(result.Error);
                }

                if (result.State == SessionState.Deleted)
                {
                    throw new Exception($"session deleted: {this.sessionId}");
                }

                // Convert.FromBase64String throws FormatException if SuccessResponse is not valid
                // base64.
                if (result.State == SessionState.Finished)
                {
                    var body = Convert.FromBase64String(result.SuccessResponse);
                    return Encoding.UTF8.GetString(body);
                }

                // Reached for any final state other than Fail, Deleted or Finished.
                throw new Exception($"Read task finished with error: {readingTask.Exception}");
            }
            finally
            {
                this.locker.ExitWriteLock();
            }
        }

        public void Write(byte[] request)
        {
            this.locker.EnterWriteLock();
            try
            {
                if (string.IsNullOrEmpty(this.DeviceId))
                {
                    throw new ArgumentNullException(nameof(this.DeviceId));
                }

                var sessionInfo = this
                    .remoteService
                    .SendAsync(this.DeviceId, request)
                    .GetAwaiter()
                    .GetResult();

                // Only the session id is kept; the response arrives later through Read.
                this.sessionId = sessionInfo.SessionId;
            }
            finally
            {
                this.locker.ExitWriteLock();
            }
        }

        /// <summary>
        /// Returns without waiting for DisconnectAsync. It cancels the poll and raises a
        /// disconnected event at once, whatever the poll last saw.
        /// </summary>
        public void Close()
        {
            if (string.IsNullOrEmpty(this.DeviceId))
            {
                throw new ArgumentNullException(nameof(this.DeviceId));
            }

            this.remoteService.DisconnectAsync(this.DeviceId);
            this.cancellationTokenSource?.Cancel();
            this.isOpen = false;
            this.OnConnectionChanged(new ConnectionChangedEventArgs() { IsConnected = false });
        }

        /// <summary>
        /// Gives the last polled value or the value set by Close; it stays false until the first
        /// poll, 3 seconds after Open.
        /// </summary>
        public bool IsOpen()
        {
            return this.isOpen;
        }
    }
}
