/*
 * Opens a client TCP connection and hands its stream to the messenger, which then does the sending
 * and receiving. OpenAsync connects, wraps the socket stream in TLS only when a certificate is
 * passed, and points the messenger's Com back at this object before starting it. CloseAsync undoes
 * this in reverse: it stops the messenger first, then closes the socket and clears the TLS flag.
 */
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Ixledex.Protocol.Com;
using Microsoft.Extensions.Logging;

namespace BMS.Device.Tcp
{
    /// <summary>
    /// Client transport: connects to HostName:Port, authenticates TLS when a certificate is given
    /// (presenting it to the server), then runs the messenger on the stream.
    /// </summary>
    public class TcpCom : IClientCom
    {
        private readonly ILogger<TcpCom> logger;
        private readonly IMessenger messenger;
        /// <summary>
        /// Replaced on every OpenAsync and null until the first open, which the null check in
        /// CloseAsync allows for.
        /// </summary>
        private TcpClient client;

        public TcpCom(ILogger<TcpCom> logger, IMessenger messenger)
        {
            this.logger = logger;
            this.messenger = messenger;
        }

        public string HostName { get; set; }

        public int Port { get; set; }

        /// <summary>
        /// In milliseconds: the wait for a reply, and the TLS write timeout.
        /// </summary>
        public int TimeOut { get; set; } = 10 * 1000;

        /// <summary>
        /// Read timeout in milliseconds, set on the TLS stream only; a plain connection keeps the
        /// socket stream's defaults.
        /// </summary>
        public int ReadTimeOut { get; set; } = 10 * 1000;

        public X509Certificate2 Certificate { get; private set; }

        /// <summary>
        /// Null keeps the system's validation of the server certificate.
        /// </summary>
        public RemoteCertificateValidationCallback RemoteCertificateValidationCallback { get; set; }

        public SslProtocols SslProtocol { get; set; } = SslProtocols.Tls12;

        public bool IsSslAuthenticated { get; private set; }

        public async Task OpenAsync(X509Certificate2 certificate = null, CancellationToken cancellationToken = default)
        {
            Certificate = certificate;
            client = new TcpClient();
            await client.ConnectAsync(HostName, Port, cancellationToken);
            logger.LogDebug($"Connected to {HostName}:{Port}");
            Stream stream = client.GetStream();
            if (certificate != null)
            {
                // With false, disposing the TLS stream also disposes the socket stream beneath it.
                var sslStream = new SslStream(stream, false);
                await sslStream.AuthenticateAsClientAsync(new SslClientAuthenticationOptions
                {
                    TargetHost = HostName,
                    ClientCertificates = new X509CertificateCollection { certificate },
                    EnabledSslProtocols = SslProtocol,
                    RemoteCertificateValidationCallback = RemoteCertificateValidationCallback,
                }, cancellationToken);
                sslStream.ReadTimeout = ReadTimeOut;
                sslStream.WriteTimeout = TimeOut;
                // Set only in this TLS branch; CloseAsync clears it again.
                IsSslAuthenticated = sslStream.IsAuthenticated;
                stream = sslStream;
            }
            // Set before StartAsync, so the messenger's first use of Com already sees this
            // transport.
            messenger.Com = this;
            await messenger.StartAsync(stream);
        }

        public async Task CloseAsync(CancellationToken cancellationToken = default)
        {
            await messenger.StopAsync();
            client?.Close();
            IsSslAuthenticated = false;
        }
    }
}
