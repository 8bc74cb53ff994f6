/*
 * Runs a TCP server that accepts clients, optionally wraps each connection in server-side TLS and
 * hands it to a messenger resolved from the service provider. OpenAsync starts the listener and
 * two background loops. One loop accepts and sets up clients one at a time; the other checks the
 * shared messenger list every minute and drops messengers whose connection or heartbeat has
 * failed. CloseAsync stops the listed messengers, then ends both loops and the listener.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Ixledex.Protocol.Com
{
    public class TcpServerCom : IServerCom
    {
        private readonly ILogger logger;
        private readonly IServiceProvider serviceProvider;
        /// <summary>
        /// Shared by the accept path, the sweep loop and CloseAsync, and every access locks on the
        /// list itself.
        /// </summary>
        private readonly List<ITcpMessenger> messengers;
        private TcpListener tcpListener;
        /// <summary>
        /// Linked to the caller's token in OpenAsync, so that either that token or CloseAsync ends
        /// both loops.
        /// </summary>
        private CancellationTokenSource closeTokenSource;
        public event ClientEventHandler OnClientConnected;
        public event ClientEventHandler OnClientDisconnected;
        public SslProtocols SslProtocol { get; set; } = SslProtocols.Tls12;
        /// <summary>
        /// Both values are in milliseconds: TimeOut bounds the TLS handshake wait and the write
        /// timeout, and ReadTimeOut sets the read timeout.
        /// </summary>
        public int ReadTimeOut { get; set; } = 10 * 1000;
        public int TimeOut { get; set; } = 10 * 1000;
        public TcpServerCom(ILogger<TcpServerCom> logger, IServiceProvider serviceProvider)
        {
            this.logger = logger;
            this.serviceProvider = serviceProvider;
            this.messengers = new List<ITcpMessenger>();
        }

        public int Port { get; set; }
        /// <summary>
        /// The heartbeat settings are copied into each messenger once, during its setup, so later
        /// changes reach only clients that connect afterwards.
        /// </summary>
        public bool UseHeartBeat { get; set; }
        public int HeartBeatInterval { get; set; }
        
        public int HeartBeatRetryCount { get; set; }
        public int HeartBeatTimeOut { get; set; }
       
        public int? HeartBeatTimeLife { get; set; }
        /// <summary>
        /// Returns at once; accepting and sweeping run as background tasks that stop when the
        /// token is cancelled or CloseAsync is called.
        /// </summary>
        public Task OpenAsync(X509Certificate2 certificate = null, CancellationToken cancellationToken = default)
        {
            this.Certificate = certificate;
            closeTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            cancellationToken = closeTokenSource.Token;
            tcpListener = new TcpListener(IPAddress.Any, Port);
            tcpListener.Start();
            logger.LogDebug($"Start tcp listener port: {Port}");

            Task.Run(async () =>
            {
                // The accept call does not take the token, so cancellation is noticed only after
                // an accept returns or throws, and stopping the listener makes a pending accept
                // throw.
                while (!cancellationToken.IsCancellationRequested)
                {
                    try
                    {
                        TcpClient client = await tcpListener.AcceptTcpClientAsync();
                        // Because this is awaited, the next client is accepted only after this
                        // client's handshake and setup finish. Failures, including the rethrown
                        // TLS error, are logged and the loop goes on.
                        await ClientConnectedAsync(client);
                    }
                    catch (Exception ex)
                    {
                        logger.LogError(ex.ToString());
                    }
                }
            }, cancellationToken);

            Task.Run(async () =>
            {
                while (!cancellationToken.IsCancellationRequested)
                {
                    try
                    {
                        ITcpMessenger[] currentMessengers;
                        // The copy lets the loop remove entries and raise events without holding
                        // the lock.
                        lock (messengers)
                        {
                            currentMessengers = messengers.ToArray();
                        }

                        foreach (ITcpMessenger messenger in currentMessengers)
                        {
                            // A null heartbeat state does not remove the messenger; only an
                            // explicit false or a lost connection does.
                            if (messenger.IsHeartBeatConnected() == false || !messenger.IsConnected())
                            {
                                lock (messengers)
                                {
                                    messengers.Remove(messenger);
                                }

                                try
                                {
                                    // The messenger leaves the list before handlers run, and its
                                    // client is closed only afterwards. If a handler throws, the
                                    // close and dispose are skipped.
                                    OnClientDisconnected?.Invoke(this, new ClientEventArgs()
                                    {
                                        Messenger = messenger
                                    });
                                    messenger.Client.Close();
                                    messenger.Client.Dispose();
                                }
                                catch (Exception ex)
                                {
                                    logger.LogError(ex.ToString());
                                }
                            }
                        }

                        // The delay ignores the token, so after cancellation the loop exits at its
                        // next check, up to a minute later.
                        await Task.Delay(TimeSpan.FromMinutes(1));
                    }
                    catch (Exception ex)
                    {
                        logger.LogError(ex.ToString());
                    }
                }
            }, cancellationToken);

            return Task.CompletedTask;
        }
        private async Task ClientConnectedAsync(TcpClient client)
        {
            logger.LogDebug($"Try connect tcpclient: {client.Client?.RemoteEndPoint}");
            
            X509Certificate2 remoteCertificate = null;
            X509Certificate2 localCertificate = null;

            // Without a server certificate, the plain network stream goes to the messenger and
            // both certificate values stay null.
            Stream stream = client.GetStream();
            if (Certificate != null)
            {
                if (RemoteCertificateValidationCallback == null)
                {
                    // The default callback is stored on the server, so it also applies to every
                    // later client.
                    RemoteCertificateValidationCallback = IsTrusted;
                }

                try
                {
                    // Passing false for leaveInnerStreamOpen means that disposing the SslStream
                    // also disposes the network stream.
                    SslStream sslStream = new SslStream(stream, false, RemoteCertificateValidationCallback);

                    // The handshake requires a client certificate and checks revocation, and Wait
                    // blocks for up to TimeOut milliseconds. A failed handshake surfaces from Wait
                    // as an AggregateException, which lands in the same catch as the timeout.
                    if (!sslStream.AuthenticateAsServerAsync(Certificate, true, SslProtocol, true).Wait(TimeOut))
                    {
                        throw new AuthenticationException("SSL authentication time out!");
                    }

                    sslStream.ReadTimeout = ReadTimeOut;
                    sslStream.WriteTimeout = TimeOut;

                    remoteCertificate = new X509Certificate2(sslStream.RemoteCertificate);
                    localCertificate = new X509Certificate2(sslStream.LocalCertificate);
                    stream = sslStream;
                }
                catch (Exception e)
                {
                    logger.LogError(e.Message);
                    // The client is disposed and the exception rethrown, so no messenger is
                    // created and the accept loop logs the error again.
                    client.Dispose();
                    throw;
                }
            }

            ITcpMessenger messenger = serviceProvider.GetService<ITcpMessenger>();

            // These are assigned before OnClientConnected so that handlers see the client, this
            // server and the certificates; the heartbeat settings follow only after StartAsync
            // returns.
            messenger.Client = client;
            messenger.Com = this;
            messenger.RemoteCertificate = remoteCertificate;
            messenger.LocalCertificate = localCertificate;
            OnClientConnected?.Invoke(this, new ClientEventArgs()
            {
                Messenger = messenger
            });
            
            await messenger.StartAsync(stream, 5);
            
            messenger.HeartBeatInterval = this.HeartBeatInterval;
            messenger.HeartBeatRetryCount = this.HeartBeatRetryCount;
            messenger.HeartBeatTimeOut = this.HeartBeatTimeOut;
            messenger.UseHeartBeat = this.UseHeartBeat;
            messenger.HeartBeatTimeLife = this.HeartBeatTimeLife;
            
            lock (messengers)
            {
                // Added last, so the sweep loop checks only messengers whose setup has finished.
                messengers.Add(messenger);
            }
        }
        private bool IsTrusted(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslpolicyerrors)
        {
            // Any policy error, such as a name mismatch, a chain error or a missing client
            // certificate, rejects the connection.
            return sslpolicyerrors == SslPolicyErrors.None;
        }
        public X509Certificate2 Certificate { get; private set; }
        public RemoteCertificateValidationCallback RemoteCertificateValidationCallback { get; set; }
        public async Task CloseAsync(CancellationToken cancellationToken = default)
        {
            logger.LogDebug("closing");
            IEnumerable<Task> tasks;
            lock (messengers)
            {
                 // Select is lazy, so the StopAsync calls run when WhenAll enumerates them, after
                 // the lock is released. The messengers stay in the list, and no disconnect event
                 // is raised.
                 tasks = messengers.ToArray().Select(m => m.StopAsync());
            }
            await Task.WhenAll(tasks);
            // The listener is stopped only after every messenger has stopped, and after the
            // accept loop is told to end.
            closeTokenSource?.Cancel();
            tcpListener.Stop();
            logger.LogDebug("closed");
        }
    }
}
