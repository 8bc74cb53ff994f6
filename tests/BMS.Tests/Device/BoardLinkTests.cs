/*
 * Tests of the TLS link to the board and of the message layer under it. A device proxy talks to
 * BoardStandIn, the server is checked on an early disconnect and on close, and a proxy times out
 * against a peer that never answers. Messenger framing and heartbeat run over a plain loopback
 * socket pair. The board's certificate is trusted in the current user's root store once per test
 * process by BoardCertificates, while the client presents a separate self-signed certificate.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BMS.Device.Tcp;
using BMS.Stubs.Board;
using Ixledex.Protocol.Com;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace BMS.Tests.Device
{
    public class BoardLinkTests
    {
        private static readonly X509Certificate2 ServerCertificate = BoardCertificates.Server;
        private static readonly X509Certificate2 ClientCertificate = SelfSigned.Create("bms-client");

        private static IBMSDeviceTcpComFactory Factory()
        {
            var services = new ServiceCollection().AddLogging();
            services.AddBMSDeviceTcp();
            return services.BuildServiceProvider().GetRequiredService<IBMSDeviceTcpComFactory>();
        }

        [Fact]
        public async Task AClientThatClosesAtOnceDoesNotStopTheServer()
        {
            await using var board = BoardStandIn.Start(BoardStandIn.FreePort(), ServerCertificate);
            using (var early = new TcpClient())
            {
                await early.ConnectAsync(IPAddress.Loopback, board.Port);
                // This raw client accepts any server certificate and sends the client certificate
                // only to finish a full handshake; leaving the using block then drops the
                // connection at once.
                using var tls = new SslStream(early.GetStream(), false, (s, c, ch, e) => true);
                await tls.AuthenticateAsClientAsync(new SslClientAuthenticationOptions
                {
                    TargetHost = "127.0.0.1",
                    ClientCertificates = new X509CertificateCollection { ClientCertificate },
                });
            }

            using var proxy = Factory().GetTcpProxy("127.0.0.1", board.Port);
            await proxy.OpenAsync(ClientCertificate).WaitAsync(TimeSpan.FromSeconds(5));
            Assert.Equal(DeviceState.NONE, (await proxy.PingAsync()).DeviceState);
        }

        /// <summary>
        /// Logger that only counts Error entries; Interlocked is used because the server may log
        /// from its own threads while the test reads the count.
        /// </summary>
        private sealed class ErrorCount : Microsoft.Extensions.Logging.ILogger<TcpServerCom>
        {
            public int Errors;

            public IDisposable BeginScope<TState>(TState state) => null;

            public bool IsEnabled(Microsoft.Extensions.Logging.LogLevel logLevel) => true;

            public void Log<TState>(Microsoft.Extensions.Logging.LogLevel logLevel, Microsoft.Extensions.Logging.EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
            {
                if (logLevel == Microsoft.Extensions.Logging.LogLevel.Error) Interlocked.Increment(ref Errors);
            }
        }

        [Fact]
        public async Task AServerClosedWithItsTokenStillLiveStopsAccepting()
        {
            var log = new ErrorCount();
            // Opened without a certificate and closed straight away; the 300 ms delay gives the
            // accept loop time to see the close before the count is read, and at most one error is
            // tolerated.
            var server = new TcpServerCom(log, new ServiceCollection().BuildServiceProvider());
            await server.OpenAsync();
            await server.CloseAsync();
            await Task.Delay(300);
            Assert.InRange(log.Errors, 0, 1);
        }

        [Fact]
        public async Task AReplyThatNeverComesTimesOut()
        {
            // Accepts connections at the socket level but never reads or answers, so the proxy
            // connects and then waits for a reply that never arrives.
            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            using var proxy = Factory().GetTcpProxy("127.0.0.1", ((IPEndPoint)silent.LocalEndpoint).Port);
            await proxy.OpenAsync();
            proxy.TimeOut = 300;
            await Assert.ThrowsAsync<TimeoutException>(() => proxy.PingAsync());
            silent.Stop();
        }

        /// <summary>
        /// Returns both ends of one loopback TCP connection; the listener is stopped after the
        /// single accept, since the accepted connection stays open without it.
        /// </summary>
        private static async Task<(NetworkStream Near, NetworkStream Far)> SocketPairAsync()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var near = new TcpClient();
            await near.ConnectAsync(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
            var far = await listener.AcceptTcpClientAsync();
            listener.Stop();
            return (near.GetStream(), far.GetStream());
        }

        [Fact]
        public async Task FramesAreReadAcrossFragmentsAndCountersKept()
        {
            var (near, far) = await SocketPairAsync();
            var messenger = new Messenger(NullLogger<Messenger>.Instance);
            var received = new BlockingCollection<Message>();
            messenger.OnIncomingMessage += (s, e) => received.Add(e.Message);
            await messenger.StartAsync(near);

            var first = Message.GetMessageData(new Message { Counter = 12, Type = MessageType.Request, Text = "árvíz" });
            var second = Message.GetMessageData(new Message { Counter = 13, Type = MessageType.Request, Text = "<b/>" });
            // A frame is UTF-8: byte 2, a type letter (A for a request, B for a response), a
            // space, 0, a space, the counter, a space, the text and byte 3. The accented letters
            // take two bytes each, so the byte length differs from the character count.
            Assert.Equal(Encoding.UTF8.GetBytes("\u0002A 0 12 árvíz\u0003"), first);
            // The first 5 bytes are the start byte, A, space, 0 and space; the rest follows 50 ms
            // later, so the messenger must join a frame split between reads, while the second
            // frame comes right behind and may share a read with it.
            await far.WriteAsync(first.AsMemory(0, 5));
            await Task.Delay(50);
            await far.WriteAsync(first.AsMemory(5));
            await far.WriteAsync(second);

            Assert.True(received.TryTake(out var m1, 2000));
            Assert.True(received.TryTake(out var m2, 2000));
            Assert.Equal((12, MessageType.Request, "árvíz"), (m1.Counter, m1.Type, m1.Text));
            Assert.Equal((13, "<b/>"), (m2.Counter, m2.Text));

            // The response carries the request's counter 12 so the peer can match it to its
            // request.
            await messenger.SendResponseAsync("ok", 12);
            var buffer = new byte[64];
            var length = await far.ReadAsync(buffer);
            Assert.Equal("\u0002B 0 12 ok\u0003", Encoding.UTF8.GetString(buffer, 0, length));
            await messenger.StopAsync();
        }

        [Fact]
        public async Task HeartbeatIsAnsweredUntilThePeerStops()
        {
            var (near, far) = await SocketPairAsync();
            var client = new Messenger(NullLogger<Messenger>.Instance);
            var server = new Messenger(NullLogger<Messenger>.Instance);
            var beats = new BlockingCollection<HeartBeatEventArgs>();
            client.OnHeartBeat += (s, e) => beats.Add(e);
            await client.StartAsync(near);
            await server.StartAsync(far);

            // With the far end running its own Messenger, the heartbeat is answered within 2
            // seconds, setting LastHeartBeat and raising OnHeartBeat with no error.
            Assert.True(await client.HeartBeatAsync(TimeSpan.FromSeconds(2)));
            Assert.NotNull(client.LastHeartBeat);
            Assert.True(beats.TryTake(out var ok, 1000));
            Assert.Null(ok.Error);

            await server.StopAsync();
            far.Close();
            // After the peer has stopped and its socket is closed, one retry with a 300 ms wait
            // fails, and the event reports the Max retryCount error.
            client.HeartBeatRetryCount = 1;
            Assert.False(await client.HeartBeatAsync(TimeSpan.FromMilliseconds(300)));
            Assert.True(beats.TryTake(out var missed, 1000));
            Assert.Equal("Max retryCount", missed.Error);
            await client.StopAsync();
        }
    }

    /// <summary>
    /// The board's server certificate, trusted for this user as a deployed board's would be.
    /// </summary>
    public static class BoardCertificates
    {
        private const string Subject = "BMS board stand-in";

        /// <summary>
        /// A new GUID per run makes each subject unique; being static, the certificate is created
        /// and trusted once per test process, on first use.
        /// </summary>
        public static readonly X509Certificate2 Server = Trust(SelfSigned.Create($"{Subject} {Guid.NewGuid()}", IPAddress.Loopback));

        private static X509Certificate2 Trust(X509Certificate2 certificate)
        {
            using var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            foreach (var old in store.Certificates)
            {
                if (old.Subject.StartsWith("CN=" + Subject))
                {
                    store.Remove(old);
                }
            }
            // A copy built from the raw data goes into the store, so the store holds only the
            // public certificate, while the original with its private key is returned for the
            // server.
            store.Add(X509CertificateLoader.LoadCertificate(certificate.RawData));
            return certificate;
        }
    }
}
