// Stand-in for the battery's control board (a device we can't have). It is a plain TLS server on
// the project's own server side (Ixledex.Protocol.Com TcpServerCom and TcpMessenger) that requires
// a client certificate and answers the proxy's <msg> requests the way BMSDeviceTcpProxyBase reads
// them.
using System;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using BMS.Device.Tcp;
using BMS.Device.Tcp.Responses;
using BMS.Device.Tcp.Types;
using Ixledex.Protocol.Com;
using Ixledex.Xml;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PingResponse = BMS.Device.Tcp.Responses.PingResponse;

namespace BMS.Stubs.Board
{
    public sealed class BoardStandIn : IAsyncDisposable
    {
        private readonly CancellationTokenSource stop = new CancellationTokenSource();
        private readonly ServiceProvider services;
        private readonly TcpServerCom server;
        private RSA keyPair;

        public string DeviceId { get; set; } = "BOARD-0001";

        public DeviceState State { get; set; } = DeviceState.NONE;

        public BMS.Device.Tcp.Types.Customer Customer { get; private set; }

        public Certificates Certificates { get; private set; }

        /// <summary>
        /// The public key of the last key pair generated, as base64 SubjectPublicKeyInfo.
        /// </summary>
        public string PublicKey { get; private set; }

        public int Port { get; }

        private BoardStandIn(int port, X509Certificate2 certificate, ILoggerFactory loggerFactory)
        {
            Port = port;
            var collection = new ServiceCollection();
            collection.AddSingleton(loggerFactory);
            collection.AddSingleton(typeof(ILogger<>), typeof(Logger<>));
            collection.AddTransient<ITcpMessenger, TcpMessenger>();
            collection.AddSingleton<TcpServerCom>();
            services = collection.BuildServiceProvider();
            server = services.GetRequiredService<TcpServerCom>();
            server.Port = port;
            // A client must present a certificate; which one is not checked.
            server.RemoteCertificateValidationCallback = (sender, clientCertificate, chain, errors) => clientCertificate != null;
            server.OnClientConnected += (sender, e) => e.Messenger.OnIncomingMessage += (s, m) =>
                _ = e.Messenger.SendResponseAsync(Answer(m.Message.Text), m.Message.Counter);
            server.OpenAsync(certificate, stop.Token).GetAwaiter().GetResult();
        }

        public static BoardStandIn Start(int port, X509Certificate2 certificate, ILoggerFactory loggerFactory = null)
            => new BoardStandIn(port, certificate, loggerFactory ?? LoggerFactory.Create(b => { }));

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static Msg Success(object response, SuccessResponseChoiceType type)
            => new Msg { Success = new SuccessResponse { Response = response, ResponseType = type } };

        private static Msg Error(int code, string cause)
            => new Msg { Error = new ErrorResponse { Code = code, Cause = cause } };

        public string Answer(string requestXml)
        {
            Msg reply;
            try
            {
                reply = Answer(requestXml.FromXml<Msg>());
            }
            catch (InvalidOperationException e)
            {
                reply = Error(400, "Invalid request: " + e.Message);
            }
            return XmlHelper.ToXml(reply);
        }

        private Msg Answer(Msg request)
        {
            switch (request.Request)
            {
                case BMS.Device.Tcp.Requests.PingRequest:
                    return Success(new PingResponse { DeviceId = DeviceId, DeviceState = State }, SuccessResponseChoiceType.ping);
                case BMS.Device.Tcp.Requests.StateRequest:
                    return Success(new StateResponse { DeviceId = DeviceId, DeviceState = State, Customer = Customer }, SuccessResponseChoiceType.state);
                case BMS.Device.Tcp.Requests.GenerateKeyPairRequest:
                    keyPair = RSA.Create(2048);
                    PublicKey = Convert.ToBase64String(keyPair.ExportSubjectPublicKeyInfo());
                    return Success(new GenerateKeyPairResponse { Value = PublicKey }, SuccessResponseChoiceType.generateKeyPair);
                case BMS.Device.Tcp.Requests.StartRegistrationRequest start:
                    if (State != DeviceState.NONE)
                    {
                        return Error(409, "The board is already registered");
                    }
                    if (keyPair == null)
                    {
                        return Error(412, "No key pair was generated");
                    }
                    DeviceId = start.DeviceId;
                    Customer = start.Customer;
                    Certificates = start.Certificates;
                    State = DeviceState.REGISTERED;
                    return Success(new StartRegistrationResponse(), SuccessResponseChoiceType.startRegistration);
                case BMS.Device.Tcp.Requests.StopBoardRequest:
                    return Success(new StopBoardResponse(), SuccessResponseChoiceType.stopBoard);
                case BMS.Device.Tcp.Requests.RestartBoardRequest:
                    return Success(new RestartBoardResponse(), SuccessResponseChoiceType.restartBoard);
                default:
                    return Error(400, "Unknown request");
            }
        }

        public async ValueTask DisposeAsync()
        {
            stop.Cancel();
            await server.CloseAsync();
            await services.DisposeAsync();
        }
    }
}
